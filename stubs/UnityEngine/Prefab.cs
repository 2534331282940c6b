// Stand-in for a prefab's serialized form: a prefab entry that is not empty is a JSON description of the
// object, its components with the values of their fields, and its children; an empty entry stays a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// A node is {"position":[x,y,z], "components":{"TypeName":{"field":value, ...}, ...}, "children":[{"name":..., ...}]}.
	/// A value is read as the field's type: numbers, strings, booleans and enum names; arrays and lists of
	/// them; a vector as [x,y(,z)]; a TextAsset as {"name":..., "text":...}, where text is a string or any
	/// JSON, kept as its text. A described object holds what it describes and grows nothing else, but for
	/// one that says "placeholder": true, described in part: it grows the rest as a blank placeholder does.
	/// </summary>
	internal static class Prefab
	{
		internal static GameObject Build(string name, byte[] data)
		{
			GameObject go = GameObject.NewPlaceholder(name);
			go.m_Placeholder = false;
			using (JsonDocument doc = JsonDocument.Parse(data))
				Fill(go, doc.RootElement);
			return go;
		}

		static void Fill(GameObject go, JsonElement node)
		{
			JsonElement v;
			if (node.TryGetProperty("placeholder", out v))
				go.m_Placeholder = v.GetBoolean();
			if (node.TryGetProperty("position", out v))
				go.transform.localPosition = (Vector3)Read(typeof(Vector3), v);
			if (node.TryGetProperty("components", out v))
				foreach (JsonProperty c in v.EnumerateObject())
				{
					Type type = FindType(c.Name);
					Component component = go.GetComponent(type) ?? go.AddComponent(type);
					foreach (JsonProperty f in c.Value.EnumerateObject())
						Set(component, f.Name, f.Value);
				}
			if (node.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray())
				{
					GameObject cgo = go.NewPlaceholderChild(child.GetProperty("name").GetString());
					cgo.m_Placeholder = false;
					Fill(cgo, child);
				}
		}

		static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

		// A component type by its name, in any loaded assembly (the project's scripts are in the global namespace).
		static Type FindType(string name)
		{
			Type found;
			if (sTypes.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (found != null && typeof(Component).IsAssignableFrom(found))
					break;
				found = null;
			}
			if (found == null)
				throw new ArgumentException("The prefab names a component type that no assembly holds: " + name);
			return sTypes[name] = found;
		}

		static void Set(object target, string member, JsonElement value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(member, flags);
				if (f != null)
				{
					f.SetValue(target, Read(f.FieldType, value));
					return;
				}
				PropertyInfo p = t.GetProperty(member, flags);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, Read(p.PropertyType, value));
					return;
				}
			}
			throw new ArgumentException("The prefab sets a member that " + target.GetType().Name + " does not have: " + member);
		}

		static object Read(Type type, JsonElement value)
		{
			if (type == typeof(TextAsset))
			{
				JsonElement text = value.GetProperty("text");
				string s = text.ValueKind == JsonValueKind.String ? text.GetString() : text.GetRawText();
				TextAsset asset = new TextAsset(Encoding.UTF8.GetBytes(s));
				asset.name = value.GetProperty("name").GetString();
				return asset;
			}
			if (type == typeof(Vector2) || type == typeof(Vector3))
			{
				float x = value[0].GetSingle(), y = value[1].GetSingle(), z = value.GetArrayLength() > 2 ? value[2].GetSingle() : 0f;
				return type == typeof(Vector2) ? (object)new Vector2(x, y) : new Vector3(x, y, z);
			}
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), value.GetArrayLength());
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Read(type.GetElementType(), value[i]), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in value.EnumerateArray())
					list.Add(Read(type.GetGenericArguments()[0], item));
				return list;
			}
			if (type.IsEnum)
				return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
			if (type == typeof(string))
				return value.GetString();
			if (type == typeof(bool))
				return value.GetBoolean();
			return Convert.ChangeType(value.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
