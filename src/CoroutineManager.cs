/*
 * Runs an enumerator, and any IEnumerator it yields, as one Unity coroutine hosted on a single
 * lazily created manager object. It adds stop requests, an optional deadline and an end
 * notification. StartCoroutineEx wraps the enumerator in a CoroutineEx, registers it in the
 * manager's list and starts InternalEnumerator. Each frame, InternalEnumerator checks the stop
 * flag and the deadline, then advances CoroutineEx.MoveNext, which uses an explicit stack to run
 * nested enumerators. When the loop exits, the result kind goes to the coroutine's own callback,
 * or otherwise to default_notify, and the entry is removed from the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 协程管理器.加强后的协程管理器(相容原来的Unity协程).
/// 除了原协程外,增加管理功能,协程结束事件(异常事件),超时功能,
/// 直接调用StartCoroutineEx().返回一个CoroutineEx对象.通过此对象可控制协程
/// </summary>
public class CoroutineManager : MonoBehaviour {
    /// <summary>
    /// 协程执行信息.在协程结束时,会发出得到此信息
    /// </summary>
    public delegate void CoroutineResNotify(CoroutineEx crex, CrNotifyKind ntkind);
    /// <summary>
    /// 协程递归回调时,枚举器的执行结果.
    /// </summary>
    internal enum CrExecKind {
        /// <summary>
        /// In InternalEnumerator, resBreak ends the loop as nkOk, resContinue yields and keeps
        /// looping, and resError ends it as nkError.
        /// </summary>
        resBreak,    // 跳出
        resContinue, // 继续
        resError,
    }
    internal struct CrExecRes {
        internal System.Object curr;
        internal CrExecKind kind;
    }
    /// <summary>
    /// 协程结束时的通知类型
    /// </summary>
    public enum CrNotifyKind {
        nkNone = 0,
        nkOk = 1,
        nkTimeOut = 2,
        nkBreak = 3,
        nkError = 4,
    }
    static private CoroutineManager s_CroutMgr = null;
    /// <summary>
    /// Shared yield instructions, reused instead of allocating one per wait.
    /// </summary>
    public static readonly WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
    public static readonly WaitForSeconds waitTF025 = new WaitForSeconds(0.25f);
    public static readonly WaitForSeconds waitTF100 = new WaitForSeconds(1.00f);
    public class CoroutineEx {
        /// <summary>
        /// Holds parent enumerators that are suspended while a nested IEnumerator they yielded is
        /// running; the top one resumes when the current one finishes.
        /// </summary>
        internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal UnityEngine.Coroutine _crout;
        internal IEnumerator _enmtor;
        internal CoroutineResNotify _notify;
        internal System.Object _custom;
        internal string _error;
        internal float _starttime;
        /// <summary>
        /// An absolute Time.time deadline rather than a duration, and 0 means none: a coroutine
        /// started at time 10 with timeout 5 stores 15.
        /// </summary>
        internal float _timeout;
        /// <summary>
        /// Set on every MoveNext call, so PendingTime is the time since the last step.
        /// </summary>
        internal float _lastruntime;
        internal bool _stoped;
        internal bool _ended;
        internal bool _notstop; //如果为TRUE, StopAllCoroutineEx将不能结束任务.
        public UnityEngine.Coroutine coroutine { get { return _crout; } }
        public string error { get { return _error; } }
        public System.Object CustomObj { get { return _custom; } }
        public float ElapsedTime { get { return _ended ? 0 : Time.time - _starttime; } }
        public float PendingTime { get { return _ended ? 0 : Time.time - _lastruntime; } }
        public bool IsRunning { get { return !_ended; } }
        public void Stop() {
            // Only a flag is set; InternalEnumerator checks it before its next step, so the
            // pending yield still completes and the end is reported as nkBreak.
            if (_ended) return;
            _stoped = true;
        }
        internal CrExecRes MoveNext() {
            CrExecRes cr = new CrExecRes();
            cr.kind = CrExecKind.resBreak;
            cr.curr = null;
            _lastruntime = Time.time;
            // After a nested enumerator finishes, _enmtor is null, so its parent is popped and
            // resumed in this same call.
            if (_enmtor == null && _stack.Count > 0)
                _enmtor = _stack.Pop();
            if (_enmtor == null)
                return cr;
            // If the enumerator throws, rInner stays false, so the branch below clears it and,
            // since kind is resError, does not switch it to resContinue.
            bool rInner = false;
            try {
                rInner = _enmtor.MoveNext();
            } catch (Exception ex) {
                cr.kind = CrExecKind.resError;
                _error = ex.Message;
            }
            // When a nested enumerator finishes and a parent is waiting, resContinue makes the
            // loop yield null for one frame and resume the parent on the next call. With an empty
            // stack, the result stays resBreak, meaning normal completion.
            if (!rInner) {
                _enmtor = null;
                if (cr.kind != CrExecKind.resError && _stack.Count > 0)
                    cr.kind = CrExecKind.resContinue; // 下一次返回上层迭代器
                return cr;
            }
            cr.kind = CrExecKind.resContinue;
            object current = _enmtor.Current;
            // Yield instructions, WWW and any non-enumerator value are handed to Unity to wait on;
            // a plain IEnumerator is instead run inline by pushing the current enumerator and
            // descending into the yielded one.
            if (current is YieldInstruction || current is WWW || !(current is IEnumerator)) {
                // yield指令或其他值,则直接返回
                cr.curr = current;
            } else {
                _stack.Push(_enmtor);
                _enmtor = (IEnumerator)current;
            }
            return cr;
        }
        internal void DoNotify(CrNotifyKind kd) {
            try {
                // Exceptions thrown by the callback are logged, so the manager still goes on to
                // remove the entry.
                _notify(this, kd);
            } catch (Exception ex) {
                Debug.Log(ex);
            }
        }
    }
    /// <summary>
    /// Singleton
    /// </summary>
    public static CoroutineManager Singleton {
        get {
            // The host GameObject is kept across scene loads only in play mode.
            if (s_CroutMgr == null) {
                GameObject s = new GameObject(typeof(CoroutineManager).Name);
                if (Application.isPlaying)
                    DontDestroyOnLoad(s);
                s_CroutMgr = s.AddComponent<CoroutineManager>();
            }
            return s_CroutMgr;
        }
    }
    List<CoroutineEx> crouts = new List<CoroutineEx>();
    public CoroutineResNotify default_notify;
    private void DoDefaultNotify(CoroutineEx cex, CrNotifyKind kd) {
        try {
            default_notify(cex, kd);
        }catch(Exception ex) {
            Debug.Log(ex);
        }
    }
    /// <summary>
    /// 递归迭代器.穿插监控,能得到更多的信息
    /// </summary>
    private IEnumerator InternalEnumerator(CoroutineEx cex) {
        // Kept when the loop exits because _stoped was set.
        CrNotifyKind nk = CrNotifyKind.nkBreak;
        //执行内部
        while (!cex._stoped) {
            if (cex._timeout > 0) {
                // The deadline is checked before each step, so a timeout is reported on the first
                // frame after it passes.
                if (Time.time > cex._timeout) {
                    nk = CrNotifyKind.nkTimeOut;
                    break;
                }
            }
            CrExecRes cr = cex.MoveNext();
            if (cr.kind != CrExecKind.resContinue) {
                nk = cr.kind == CrExecKind.resBreak ? CrNotifyKind.nkOk : CrNotifyKind.nkError;
                break;
            }
            yield return cr.curr;
        }
        //协程结束.
        cex._ended = true;
        // The per-coroutine callback takes priority; default_notify is used only when none was
        // given.
        if (cex._notify != null)
            cex.DoNotify(nk);
        else if (default_notify != null)
            DoDefaultNotify(cex, nk);
        // Removed after notifying, so IsExists still returns true inside the callback.
        crouts.Remove(cex);
    }
    /// <summary>
    /// 启动协程.增加:带超时的协程
    /// </summary>
    static public CoroutineEx StartCoroutineEx(IEnumerator enumtor, bool notStop = false) {
        return StartCoroutineEx(enumtor, null, null, 0, notStop);
    }
    static public CoroutineEx StartCoroutineEx(IEnumerator enumtor, float timeout) {
        return StartCoroutineEx(enumtor, null, null, timeout, false);
    }
    /// <summary>
    /// 执行协程.增加:回调函数,用户参数(参数为object)
    /// </summary>
    static public CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify) {
        return StartCoroutineEx(enumtor, notify, null, 0, false);
    }
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, float timeout) {
        return StartCoroutineEx(enumtor, notify, null, timeout, false);
    }
    static public CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, System.Object custom) {
        return StartCoroutineEx(enumtor, notify, custom, 0, false);
    }
    static public CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, System.Object custom, float timeout, bool notStop = false) {
        CoroutineEx cex = new CoroutineEx();
        cex._enmtor = enumtor;
        cex._custom = custom;
        cex._notify = notify;
        cex._starttime = Time.time;
        cex._notstop = notStop;
        // A timeout of zero or below leaves _timeout at 0, meaning no deadline.
        if (timeout > 0)
            cex._timeout = Time.time + timeout;
        // Registered before StartCoroutine, because Unity runs the first step inside that call,
        // and a coroutine that ends immediately removes itself from crouts there.
        Singleton.crouts.Add(cex);
        cex._crout = Singleton.StartCoroutine(Singleton.InternalEnumerator(cex));
        return cex;
    }
    public static int CoroutineCount {
        get {
            return Singleton.crouts.Count;
        }
    }
    public static bool IsExists(CoroutineEx cex) {
        int idx = Singleton.crouts.IndexOf(cex);
        return idx >= 0;
    }
    /// <summary>
    /// 停止所有协程
    /// </summary>
    static public void StopAllCoroutineEx() {
        // Stop only sets flags and never changes crouts, so iterating the live list here is
        // undisturbed.
        foreach(CoroutineEx cex in Singleton.crouts) {
            if (cex._notstop)
                continue;
            cex.Stop();
        }
        RMS.Inst.IsAbLoading = false;
    }
    /// <summary>
    /// 停止指定用户对象的协程
    /// </summary>
    /// <param name="custom"></param>
    static public void StopAllCustomCoroutineEx(System.Object custom) {
        // A null argument returns early, so coroutines started without a custom object are left
        // running.
        if (custom == null)
            return;
        foreach(CoroutineEx cex in Singleton.crouts) {
            if (cex.CustomObj == custom) {
                cex.Stop();
            }
        }
    }
    /// <summary>
    /// 停止指定的协程
    /// </summary>
    /// <param name="inputCex">必须是StartCouroutineEx返回的对象或Singleton.crouts的一个实例.</param>
    static public void StopCustomCoroutineEx(CoroutineEx inputCex) {
        if (inputCex == null)
            return;
        foreach(CoroutineEx cex in Singleton.crouts) {
            // An object that has already ended or was never registered is not in crouts and is
            // ignored.
            if (cex == inputCex) {
                cex.Stop();
            }
        }
    }
}
