/*
 * Base for singleton screens that load their prefab on the first Show(true) and instantiate it
 * under the singleton object, which Init places under the UI camera. Show records the wanted
 * visibility even before loading, and LoadUI applies it once the clone exists. A non-null mResObj
 * marks the screen as loaded, and mIsLoading keeps repeated Show(true) calls from starting a
 * second load. Subclasses react through OnShow, OnLoadComplete and OnLoadError.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ui 单例基类 ,自动管理加载资源，但无法自动释放资源
/// </summary>
/// <typeparam name="T"></typeparam>
public class UISingleton<T> : MonoSingleton<T> where T : UISingleton<T> {

	private UnityEngine.Object mResObj;
	private bool mIsLoading = false;
	private bool mIsLoaded = false;
	/// <summary>
	/// If Show(true) is followed by Show(false) while loading, this ends up false, so the finished
	/// screen is hidden at once.
	/// </summary>
	private bool mVisible = false;
	/// <summary>
	/// UIMaskWork changes GData.mUIMaskCount only while this is true.
	/// </summary>
	private bool mUiMask = true;

	public IEnumerator LoadUI() {
		this.mIsLoading = true;
		var ro = new ResObj ();
		// Waits until the resource system has filled ro before any clone is made.
		yield return RMS.Inst.LoadEx (this.ResName, ro, null, null);

		// check exist ?
		if (ro.loadedObj != null) {
			// create a clone , set parent
			var clone = Instantiate (ro.loadedObj) as GameObject;
			clone.transform.parent = this.gameObject.transform;
			// keep the local trans
			clone.transform.localPosition = Vector3.zero;
			// Position and scale are reset after parenting, so the clone sits at the parent's
			// origin at unit scale.
			clone.transform.localScale = Vector3.one;
			clone.name = this.ResName;
			NGUIUtil.CorrectCamera (clone);

			// for use , we keep the obj.
			this.mResObj = ro.loadedObj;

			// 只执行一次 , clean about ro
			ro.DelObj ();

			// 界面都检索文本翻译标记
			NGUIUtil.AutoTranslate(clone);

			// is ok.
			this.OnLoadComplete ();
			// The flags change only after OnLoadComplete, so IsLoaded is still false inside that
			// hook.
			this.mIsLoaded = true;
            this.mIsLoading = false;
			// mResObj is now set, so Show takes its activation path and applies the visibility
			// recorded during loading.
			this.Show (this.mVisible);
		} else {
			// load fail!
			this.OnLoadError ();
			// mResObj stays null, so a later Show(true) tries the load again.
			this.mIsLoaded = false;
			this.mIsLoading = false;
		}
		yield break;
	}

	#region override
	protected override void Init() {
		NGUIUtil.InitUIGameObject<T> (this.gameObject);
	}

	protected virtual void OnShow (bool isShow) {
	}

	protected virtual void OnLoadComplete() {
	}

	protected virtual void OnLoadError() {
	}

	protected override void OnDestroy() {
		this.mResObj = null;
		base.OnDestroy ();
	}
	#endregion

	/// <summary>
	/// 是否需要遮罩算作UI界面
	/// </summary>
	/// <param name="isShow"></param>
	void UIMaskWork(bool isShow) {
		if (this.mUiMask) {
			if (isShow) {
				GData.mUIMaskCount++;
			}else{
				GData.mUIMaskCount--;
			}
		}
	}
	/// <summary>
	/// 将界面重置到原点
	/// </summary>
	void ResetUIPos() {
		// Only x and y are reset; z is kept.
		this.transform.localPosition = new Vector3(
			0f,
			0f,
			this.transform.localPosition.z
		);

		// 去掉界面下默认位置
		var components = this.gameObject.GetComponentsInChildren<UIDragObject>() ;
		if (0 == components.Length) {
			return ;
		}

		foreach (var component in components) {
			// Each drag object with a target has that target moved to the origin; one without a
			// target is only logged.
			if (component.target) {
				component.target.localPosition = Vector3.zero;
			} else {
                DLog.Log(this, this.gameObject.name + ":" + component.name + ":isToped..");
			}
		}
	}

	public virtual void Show(bool isShow) {
		this.mVisible = isShow;

		// An unloaded screen starts loading only when shown and not already loading; hiding it
		// only records the flag.
		if (this.mResObj == null) {
			// not load..
			if (isShow && !this.mIsLoading) {
				CoroutineManager.StartCoroutineEx (this.LoadUI (), false);
			}
			return ;
		}

        // Unity's null check is true for a destroyed object, so nothing is activated after
        // destruction.
        if (this.gameObject == null) {
			return ;
		}

		this.gameObject.SetActive (isShow);

		this.OnShow (isShow);
    }
	public void Show() {
		this.Show (true);
	}

	static public void CloseAndDestroy() {
		// Hiding first runs OnShow(false) before the instance goes; with no instance, only
		// DestroyInst runs.
		if (MonoSingleton<T>.IsExist) {
			MonoSingleton<T>.Inst.Show (false);
		}
		// 彻底删除
		MonoSingleton<T>.DestroyInst ();
	}

	/// <summary>
	/// 添加按钮触发事件
	/// </summary>
	/// <param name="pathStr"></param>
    public void AddBtnEvent(string pathStr,string funcStr, int evtType = 0)  {
		var uiEvt = ComponentUtil.AddMissingComponent<UIEventTrigger>(pathStr);
	    AddBtnEvent(uiEvt, funcStr, evtType);
	}

	/// <summary>
	/// 添加按钮事件
	/// </summary>
	/// <param name="gObj"></param>
	public void AddBtnEvent(GameObject gObj, string funcStr, int evtType = 0) {
		if (gObj != null){
			var uiEvt = NGUITools.AddMissingComponent<UIEventTrigger>(gObj);
			AddBtnEvent(uiEvt, funcStr, evtType);
		}
	}

	/// <summary>
	/// 添加按钮事件
	/// </summary>
	/// <param name="uiEvt"></param>
    public void AddBtnEvent(UIEventTrigger uiEvt, string funcStr, int evtType = (int)EBtnEvtType.Click) {
		if (uiEvt != null) {
			// The handler is bound to this object by method name; if it takes parameters, the
			// first receives the trigger's GameObject, so one method can serve several buttons.
			var eventDelegate = new EventDelegate(this, funcStr);
			if (eventDelegate.parameters != null && eventDelegate.parameters.Length > 0) {
				eventDelegate.parameters[0].value = uiEvt.gameObject;
			}

			EBtnEvtType eType = (EBtnEvtType)evtType;

			// Clearing first makes each call replace the earlier handler; evtType values other
			// than Click and LongPress register nothing.
			if (eType == EBtnEvtType.Click) {
				uiEvt.onClick.Clear();
				uiEvt.onClick.Add(eventDelegate);
			} else if (eType == EBtnEvtType.LongPress) {
				uiEvt.onLongTouch.Clear();
				uiEvt.onLongTouch.Add(eventDelegate);
			}
		}
	}

    /// <summary>
    /// 添加按钮点击事件,默认为添加Button事件
    /// </summary>
    /// <param name="targetObj"></param>
    /// <param name="targetMono"></param>
    /// <param name="funcName"></param>
    /// <param name="objName"></param>
    public void AddClickEvent(GameObject targetObj,MonoBehaviour targetMono, string funcName,string objName ="") {
        if(targetObj==null) return;

        // When objName is given, the handler goes on the named child instead, and nothing happens
        // if it is not found.
        if (objName != string.Empty) targetObj = GameObjectUtil.FindChildGameObjectByName(targetObj, objName);

        if (targetObj == null) return;
        
        var aButton = NGUITools.AddMissingComponent<UIButton>(targetObj);
        
        var eventDelegate = new EventDelegate();
        eventDelegate.target = targetMono;
        eventDelegate.methodName = funcName;
        // Unlike AddBtnEvent, nothing is cleared, so repeated calls stack handlers.
        aButton.onClick.Add(eventDelegate);
	}

	/// <summary>
	/// 改变按钮状态
	/// </summary>
	/// <param name="aBtn"></param>
	/// <param name="btnLbl"></param>
	/// <param name="isEnable"></param>
	public void EnableBtn(UIButton aBtn, UILabel btnLbl, bool isEnable) {
		if (aBtn != null) {
			aBtn.isEnabled = isEnable;
			// A null label leaves only the button state changed.
			if (btnLbl != null) {
				if (isEnable) {
					btnLbl.color = Color.white;
				} else {
					btnLbl.color = Color.gray;
				}
			}
		}
	}
	public bool IsLoaded { get { return mIsLoaded ; } }

	public bool Visible{ 
		get {
			return mVisible ;
		}
	}


	public static bool ExistAndVisible {
		get {
			// Inst is read only after IsExist, so the result is false when no instance exists.
			if (MonoSingleton<T>.IsExist) {
				return MonoSingleton<T>.Inst.Visible;
			}
			return false;
		}
	}

	public bool UiMask {
		set {
			mUiMask = value;
		}
		get {
			return mUiMask;
		}
	}
}
