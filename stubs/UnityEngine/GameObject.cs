// Stand-in for UnityEngine.GameObject: a node of the scene hierarchy holding components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

// NGUI's stand-in asks whether an object is blank placeholder art (UIRect.parent).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("NGUI")]

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every live object of the scene (placeholder assets are not in it).
		internal static readonly List<GameObject> s_Scene = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// A placeholder (blank prefab art) grows the children and components that the code asks for.
		internal bool m_Placeholder;
		// An asset (a loaded prefab): outside the scene, no lifecycle until instantiated.
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		// The root of an instantiated placeholder: it holds its prefab's collider (see Physics.TriggerStep).
		internal bool m_PrefabRoot;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		GameObject(string name, bool asset)
		{
			m_Name = name;
			m_IsAsset = asset;
			Component.s_Adding = this;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset) s_Scene.Add(this);
		}

		// A blank placeholder asset, as loaded for a prefab that is not written.
		internal static GameObject NewPlaceholder(string name)
		{
			GameObject go = new GameObject(name, true);
			go.m_Placeholder = true;
			return go;
		}

		// A child made on demand under a placeholder.
		internal GameObject NewPlaceholderChild(string name)
		{
			GameObject go = new GameObject(name, m_IsAsset);
			go.m_Placeholder = true;
			go.m_Transform.Attach(m_Transform);
			return go;
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy { get { return !m_IsAsset && ActiveChain(); } }

		internal bool ActiveChain()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (!t.m_GameObject.m_ActiveSelf) return false;
			return true;
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (activeInHierarchy != was) HierarchyChanged(!was);
		}

		// Awake/OnEnable or OnDisable on this object and the children that follow its activity.
		internal void HierarchyChanged(bool active)
		{
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					if (active) mb.Activate();
					else mb.Deactivate();
				}
			foreach (Transform child in m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf) child.m_GameObject.HierarchyChanged(active);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_Transform;
			if (componentType.IsAbstract)
			{
				Debug.LogError("Cannot add component of abstract type " + componentType.Name);
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (Find(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = NewComponent(componentType);
			if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
			return c;
		}

		Component NewComponent(Type type)
		{
			Component c;
			Component.s_Adding = this;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
			finally
			{
				Component.s_Adding = null;
			}
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Serialize(mb);
				PlayerLoop.Register(mb);
			}
			return c;
		}

		// As Unity's serializer does for a new script: its serialized lists and arrays start empty.
		static void Serialize(MonoBehaviour mb)
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetValue(mb) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1)
						f.SetValue(mb, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(mb, Activator.CreateInstance(f.FieldType));
				}
		}

		Component Find(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		// On a placeholder a missing component is added, as the real prefab would hold it; not one
		// that code adds itself at run time (AddComponent<T> in its assembly), which no prefab holds.
		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			if (c == null && m_Placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !AddedByCode(type))
				c = AddComponent(type);
			return c;
		}

		static readonly Dictionary<Assembly, HashSet<Type>> s_AddedByCode = new Dictionary<Assembly, HashSet<Type>>();

		// The types T of the AddComponent<T> / AddMissingComponent<T> calls in the IL of the type's assembly.
		static bool AddedByCode(Type type)
		{
			HashSet<Type> added;
			lock (s_AddedByCode)
				if (!s_AddedByCode.TryGetValue(type.Assembly, out added))
				{
					s_AddedByCode[type.Assembly] = added = new HashSet<Type>();
					const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
					Type[] types;
					try { types = type.Assembly.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
					foreach (Type t in types)
					{
						List<MethodBase> methods = new List<MethodBase>(t.GetMethods(all));
						methods.AddRange(t.GetConstructors(all));
						foreach (MethodBase m in methods)
						{
							byte[] il = m.GetMethodBody()?.GetILAsByteArray();
							// call / callvirt with a MethodSpec token (table 0x2B): a generic method instance.
							for (int i = 0; il != null && i + 4 < il.Length; i++)
								if ((il[i] == 0x28 || il[i] == 0x6F) && il[i + 4] == 0x2B)
								{
									MethodBase called = null;
									try { called = m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1), t.IsGenericType ? t.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null); }
									catch (Exception) { }
									if (called != null && called.IsGenericMethod && (called.Name == "AddComponent" || called.Name == "AddMissingComponent"))
										added.Add(called.GetGenericArguments()[0]);
								}
						}
					}
				}
			return added.Contains(type);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			if (all.Length > 0) return all[0];
			// A placeholder (this object or the first one below it) holds what the code looks for, on itself.
			GameObject holder = includeInactive || ActiveChain() ? FirstPlaceholder(includeInactive) : null;
			return holder != null ? holder.GetComponent<T>() : default(T);
		}

		GameObject FirstPlaceholder(bool includeInactive)
		{
			if (m_Placeholder) return this;
			foreach (Transform child in m_Transform.m_Children)
			{
				GameObject found = includeInactive || child.m_GameObject.m_ActiveSelf ? child.m_GameObject.FirstPlaceholder(includeInactive) : null;
				if (found != null) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			if (includeInactive || ActiveChain()) Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			foreach (Component c in m_Components)
				if (c is T t) list.Add(t);
			foreach (Transform child in m_Transform.m_Children)
				if (includeInactive || child.m_GameObject.m_ActiveSelf) child.m_GameObject.Collect(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (t.m_GameObject.ActiveChain())
					foreach (Component c in t.m_GameObject.m_Components)
						if (c is T found) return found;
			return default(T);
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the named method (any visibility, no or one parameter) on each script of this object.
		bool Deliver(string methodName, object value)
		{
			bool found = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				MethodInfo m = PlayerLoop.FindMethod(c.GetType(), methodName, value != null);
				if (m == null) continue;
				found = true;
				PlayerLoop.Call(c, m, value);
			}
			return found;
		}

		// "/a/b" is a path from a root of the scene, "a/b" a path from any active object named a, as in
		// Unity; a plain name matches any active object. Objects that exist win; then placeholders grow
		// the missing children, and a name that begins with an instantiated placeholder's name (as a
		// screen's child names begin with the screen's) is made under that placeholder.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			string rest = string.Join("/", parts, 1, parts.Length - 1);
			for (int grow = 0; grow < 2; grow++)
				foreach (GameObject go in s_Scene.ToArray())
				{
					if (go.m_Name != parts[0] || go.m_Destroyed || !go.activeInHierarchy || rooted && go.m_Transform.m_Parent != null) continue;
					Transform t = grow == 1 ? go.m_Transform.Find(rest) : Walk(go.m_Transform, parts);
					if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
			GameObject holder = null;
			foreach (GameObject go in s_Scene.ToArray())
				if (go.m_Placeholder && !go.m_Destroyed && go.activeInHierarchy && (go.m_Transform.m_Parent == null || !go.m_Transform.m_Parent.m_GameObject.m_Placeholder)
					&& parts[0].StartsWith(go.m_Name) && (holder == null || go.m_Name.Length > holder.m_Name.Length)) holder = go;
			return rooted || holder == null ? null : holder.m_Transform.Find(name.Trim('/')).m_GameObject;
		}

		// The existing object at parts[1..] under t, or null.
		static Transform Walk(Transform t, string[] parts)
		{
			for (int i = 1; i < parts.Length && t != null; i++)
				t = parts[i].Length == 0 ? t : t.m_Children.Find(c => c.m_GameObject.m_Name == parts[i]);
			return t;
		}

		// Instantiate: a copy of this hierarchy with its components; references inside it point into the copy.
		internal Object Clone(Component focus)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(null, map, sources);
			root.m_Name = m_Name + "(Clone)";
			root.m_PrefabRoot = root.m_Placeholder;
			foreach (Component c in sources) CopyFields(c, (Component)map[c], map);
			if (root.activeInHierarchy) root.HierarchyChanged(true);
			return focus == null ? root : map[focus];
		}

		GameObject CloneTree(Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(m_Name);
			go.m_ActiveSelf = m_ActiveSelf;
			go.layer = layer;
			go.tag = tag;
			go.m_Placeholder = m_Placeholder;
			go.hideFlags = hideFlags;
			map[this] = go;
			map[m_Transform] = go.m_Transform;
			m_Transform.CopyLocalTo(go.m_Transform);
			if (parent != null) go.m_Transform.Attach(parent);
			foreach (Component c in m_Components)
			{
				if (c is Transform) continue;
				Component nc = go.NewComponent(c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				map[c] = nc;
				sources.Add(c);
			}
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.CloneTree(go.m_Transform, map, sources);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map));
				}
		}

		static object CloneValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array a && a.Rank == 1)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) copy.Add(CloneValue(item, map));
				return copy;
			}
			return value;
		}

		// Removes this object and its children now: OnDisable, then OnDestroy.
		internal void DestroyNow()
		{
			if (m_Destroyed) return;
			DestroyTree();
			m_Transform.Detach();
		}

		void DestroyTree()
		{
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.m_GameObject.DestroyTree();
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) mb.TearDown();
			foreach (Component c in m_Components) c.m_Destroyed = true;
			m_Destroyed = true;
			s_Scene.Remove(this);
		}
	}
}
