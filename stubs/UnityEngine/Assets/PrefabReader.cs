// Stand-in for the Unity engine: reads the plain text prefabs of the resources folder (Unity's own
// prefab format is not used). The format, one statement a line:
//   # comment
//   TypeName                a component of the current object (the root until a [path] line); the
//                           same name again under one object adds another component of that type
//   	field = value        (indented) a field or property of the last component; "list[] = v" appends,
//                           "a.b = v" and "list[2].b = v" reach into serializable values
//   [Child/Path]            the current object becomes this child (path from the root; made as needed)
//   active = false          (not indented, before any component) the object's active, tag, layer, name
// Values: numbers, true/false, enum names, strings (\n, \t, \\ escaped), "x, y, z" for vectors, colours
// (also #RRGGBBAA), rects and quaternions (Euler angles or x, y, z, w); for engine object fields "&path"
// is an object of this prefab (the component of the field's type on it; "&" alone is the root),
// "@resource/path" is Resources.Load of that path, and an empty value is null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class PrefabReader
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static GameObject Read(string name, string file)
		{
			Engine.s_BuildingAsset++;
			try
			{
				GameObject root = new GameObject(name);
				Resources.s_Cache[file] = root;
				Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
				objects[""] = root;
				List<Action> assignments = new List<Action>();
				List<KeyValuePair<GameObject, bool>> actives = new List<KeyValuePair<GameObject, bool>>();
				GameObject current = root;
				Component component = null;
				bool skip = false;
				List<Type> declared = new List<Type>();
				string[] lines = File.ReadAllLines(file);
				for (int n = 0; n < lines.Length; n++)
				{
					string line = lines[n].TrimEnd();
					string where = file + ":" + (n + 1);
					if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
					int eq = line.IndexOf('=');
					if (line.StartsWith("["))
					{
						current = Child(objects, line.Trim('[', ']', ' ').Trim('/'));
						component = null;
						skip = false;
						declared.Clear();
					}
					else if (eq < 0 && !char.IsWhiteSpace(line[0]))
					{
						Type type = Resources.FindType(line.Trim(), typeof(Component));
						skip = type == null;
						if (skip) Debug.LogError(where + ": no component type " + line.Trim());
						else component = (declared.Contains(type) ? null : current.m_Components.Find(c => c.GetType() == type)) ?? current.AddComponent(type);
						declared.Add(type);
					}
					else if (eq > 0 && !skip)
					{
						string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
						if (component == null)
						{
							GameObject go = current;
							if (key == "active") actives.Add(new KeyValuePair<GameObject, bool>(go, bool.Parse(value)));
							else if (key == "tag") go.tag = value;
							else if (key == "layer") go.layer = int.Parse(value);
							else if (key == "name") go.name = value;
							else Debug.LogError(where + ": unknown object setting " + key);
						}
						else
						{
							Component target = component;
							assignments.Add(() => Assign(target, key, value, objects, where));
						}
					}
				}
				foreach (Action a in assignments) a();
				foreach (KeyValuePair<GameObject, bool> a in actives) a.Key.SetActive(a.Value);
				return root;
			}
			finally
			{
				Engine.s_BuildingAsset--;
			}
		}

		static GameObject Child(Dictionary<string, GameObject> objects, string path)
		{
			GameObject go;
			if (objects.TryGetValue(path, out go)) return go;
			int slash = path.LastIndexOf('/');
			GameObject parent = Child(objects, slash < 0 ? "" : path.Substring(0, slash));
			go = new GameObject(path.Substring(slash + 1));
			go.transform.SetParent(parent.transform, false);
			objects[path] = go;
			return go;
		}

		static void Assign(Component target, string path, string value, Dictionary<string, GameObject> objects, string where)
		{
			try
			{
				Apply(target, target.GetType(), path.Split('.'), 0, value, objects);
			}
			catch (Exception e)
			{
				Debug.LogError(where + ": can't set " + path + " of " + target.GetType().Name + ": " + e.Message);
			}
		}

		static object Apply(object holder, Type holderType, string[] parts, int i, string value, Dictionary<string, GameObject> objects)
		{
			string part = parts[i];
			int bracket = part.IndexOf('[');
			string member = bracket < 0 ? part : part.Substring(0, bracket);
			bool last = i == parts.Length - 1;
			FieldInfo field = null;
			PropertyInfo property = null;
			for (Type t = holderType; t != null && field == null && property == null; t = t.BaseType)
			{
				field = t.GetField(member, AnyInstance | BindingFlags.DeclaredOnly);
				if (field == null) property = t.GetProperty(member, AnyInstance | BindingFlags.DeclaredOnly);
			}
			if (field == null && property == null) throw new MissingMemberException(holderType.Name, member);
			Type type = field != null ? field.FieldType : property.PropertyType;
			object current = field != null ? field.GetValue(holder) : (property.CanRead ? property.GetValue(holder, null) : null);
			object next;
			if (bracket < 0)
			{
				next = last ? Parse(value, type, objects) : Apply(current ?? New(type), type, parts, i + 1, value, objects);
			}
			else
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				if (current != null) foreach (object o in (IEnumerable)current) list.Add(o);
				string index = part.Substring(bracket + 1).TrimEnd(']');
				int at = index.Length == 0 ? list.Count : int.Parse(index);
				while (list.Count <= at) list.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
				list[at] = last ? Parse(value, element, objects) : Apply(list[at] ?? New(element), element, parts, i + 1, value, objects);
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(element, list.Count);
					list.CopyTo(array, 0);
					next = array;
				}
				else
				{
					next = current ?? Activator.CreateInstance(type);
					IList target = (IList)next;
					target.Clear();
					foreach (object o in list) target.Add(o);
				}
			}
			if (field != null) field.SetValue(holder, next);
			else property.SetValue(holder, next, null);
			return holder;
		}

		static object New(Type type)
		{
			return type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
		}

		static float[] Floats(string value)
		{
			return Array.ConvertAll(value.Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture));
		}

		internal static object Parse(string value, Type type, Dictionary<string, GameObject> objects)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value.StartsWith("@")) return Resources.Load(value.Substring(1).Trim(), type);
				if (!value.StartsWith("&")) return null;
				GameObject go;
				if (!objects.TryGetValue(value.Substring(1).Trim().Trim('/'), out go)) throw new ArgumentException("no object " + value);
				return type.IsAssignableFrom(typeof(GameObject)) ? (Object)go : go.GetComponent(type);
			}
			if (type == typeof(string)) return value.Replace("\\\\", "\u0001").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\u0001", "\\");
			if (type == typeof(bool)) return bool.Parse(value);
			if (type.IsEnum) return Enum.Parse(type, value, true);
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (type == typeof(Color) || type == typeof(Color32))
			{
				Color c;
				if (value.StartsWith("#"))
				{
					uint v = uint.Parse(value.Substring(1), NumberStyles.HexNumber);
					if (value.Length == 7) v = (v << 8) | 0xFF;
					c = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
				}
				else
				{
					float[] f = Floats(value);
					c = new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
				}
				return type == typeof(Color) ? (object)c : (Color32)c;
			}
			float[] n = Floats(value);
			if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
			if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
			if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
			if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
			if (type == typeof(Quaternion)) return n.Length == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(n[0], n[1], n[2]);
			throw new NotSupportedException("values of type " + type.Name);
		}
	}
}
