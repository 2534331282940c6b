// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Android runtime, so calls do nothing,
// except on a Java class whose "instance" a plug-in stand-in plays (AndroidJavaClass.Register).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected internal AndroidJavaObject() { }

		public virtual void Call(string methodName, params object[] args) { }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public void CallStatic(string methodName, params object[] args) { }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public virtual FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		static readonly Dictionary<string, AndroidJavaObject> s_Instances = new Dictionary<string, AndroidJavaObject>();
		readonly string m_ClassName;

		public AndroidJavaClass(string className) { m_ClassName = className; }

		/// <summary>The host's part: the object that plays the static field "instance" of a Java class.</summary>
		public static void Register(string className, AndroidJavaObject instance) { s_Instances[className] = instance; }

		public override FieldType GetStatic<FieldType>(string fieldName)
		{
			if (fieldName == "instance" && s_Instances.TryGetValue(m_ClassName, out AndroidJavaObject instance) && instance is FieldType field)
				return field;
			return default(FieldType);
		}
	}
}
