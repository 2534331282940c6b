// Stand-in for NGUI's EventDelegate: a callback or a target and a method found by name, with parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// A parameter here holds only a plain value; NGUI's Parameter can also read its value from a
	/// field or property of a bound object.
	/// </summary>
	public class Parameter
	{
		public string name;
		public Type expectedType = typeof(object);
		public object value { get; set; }
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	MethodInfo mMethod;
	bool mResolved;
	Callback mCallback;

	public bool oneShot;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		Resolve();
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCallback = null; mResolved = false; }
	}

	public string methodName
	{
		get { return mCallback != null ? mCallback.Method.Name : mMethodName; }
		set { mMethodName = value; mCallback = null; mResolved = false; }
	}

	public Parameter[] parameters
	{
		get { Resolve(); return mParameters; }
	}

	// Finds the method on the target's class or its bases, whatever its visibility.
	void Resolve()
	{
		if (mResolved || mCallback != null) return;
		mResolved = true;
		mMethod = null;
		mParameters = null;
		if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name == mMethodName) { mMethod = m; break; }
			}
		}
		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return;
		}
		ParameterInfo[] infos = mMethod.GetParameters();
		if (infos.Length == 0) return;
		mParameters = new Parameter[infos.Length];
		for (int i = 0; i < infos.Length; ++i)
			mParameters[i] = new Parameter { name = infos[i].Name, expectedType = infos[i].ParameterType };
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			// A callback on a destroyed component is not called.
			if (mCallback.Target is UnityEngine.Object o && o == null) return false;
			mCallback();
			return true;
		}
		Resolve();
		if (mMethod == null || mTarget == null) return false;
		object[] args = null;
		if (mParameters != null)
		{
			args = new object[mParameters.Length];
			for (int i = 0; i < args.Length; ++i)
			{
				object v = mParameters[i].value;
				Type type = mParameters[i].expectedType;
				if (v == null && type.IsValueType) v = Activator.CreateInstance(type);
				args[i] = v;
			}
		}
		mMethod.Invoke(mTarget, args);
		return true;
	}

	bool Same(Callback call)
	{
		return mCallback != null && mCallback.Equals(call);
	}

	// Runs the delegates the list holds when the call starts; one-shot ones are removed after they ran.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null || list.Count == 0) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && del.Same(callback)) return del;
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
}
