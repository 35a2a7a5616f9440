// Stand-in for the Unity engine: the object model of the stand-in's control class (components,
// lifecycle messages found by reflection, destruction, cloning for Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
	public static partial class Engine
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: " + type + " is not a component type");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type) && go.transform != null) return go.transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (required != null && go.GetComponent(required) == null) AddComponent(go, required);
				}
			}
			GameObject previous = s_Constructing;
			s_Constructing = go;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				s_Constructing = previous;
			}
			if (c is MonoBehaviour) FillSerialized(c, 0);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (!go.m_IsAsset && c is Behaviour && !(c is MonoBehaviour) && type.GetMethod("Tick", AnyInstance).DeclaringType != typeof(Behaviour)) s_Tickers.Add((Behaviour)c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.m_IsAsset)
			{
				s_Behaviours.Add(mb);
				Refresh(mb);
			}
			return c;
		}

		/// <summary>Sends Awake, OnEnable and OnDisable as the behaviour's state asks.</summary>
		internal static void Refresh(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || s_Suspend > 0 || mb.m_GameObject == null || mb.m_GameObject.m_IsAsset) return;
			bool active = mb.m_GameObject.activeInHierarchy;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
				if (mb.m_Destroyed) return;
				active = mb.m_GameObject.activeInHierarchy;
			}
			bool want = active && mb.enabled;
			if (want != mb.m_OnEnabled)
			{
				mb.m_OnEnabled = want;
				Call(mb, want ? "OnEnable" : "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			if (s_Suspend > 0 || go.m_IsAsset || go.m_Destroyed) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (!active) StopCoroutines(mb, r => true);
				Refresh(mb);
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) RefreshTree(child.gameObject);
		}

		static MethodInfo FindMethod(Type type, string name, int argCount, bool exact)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				found = new MethodInfo[2];
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
					{
						int n = m.GetParameters().Length;
						if (m.Name == name && n < 2 && !m.IsGenericMethodDefinition && found[n] == null) found[n] = m;
					}
				}
				byName[name] = found;
			}
			return found[argCount] ?? (exact ? null : found[1 - argCount]);
		}

		/// <summary>Calls a message by reflection, as Unity does; an exception is logged. Returns what it returned.</summary>
		internal static object Call(Object target, string name)
		{
			return Invoke(FindMethod(target.GetType(), name, 0, true), target, null);
		}

		/// <summary>Calls a method taking the value, or else one taking nothing.</summary>
		internal static object Invoke(Object target, string name, object value, bool withValue)
		{
			return Invoke(FindMethod(target.GetType(), name, withValue ? 1 : 0, false), target, value);
		}

		static object Invoke(MethodInfo m, Object target, object value)
		{
			if (m == null) return null;
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), name, value != null ? 1 : 0, false);
				Invoke(m, c, value);
				received |= m != null;
			}
			return received;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			s_Destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void FlushDestroy(bool all)
		{
			foreach (KeyValuePair<Object, float> d in s_Destroy.ToArray())
			{
				if (all || d.Value <= Time.time)
				{
					s_Destroy.Remove(d);
					DestroyNow(d.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component) DestroyComponent((Component)obj);
			else
			{
				if (obj is ScriptableObject)
				{
					Call(obj, "OnDisable");
					Call(obj, "OnDestroy");
				}
				obj.m_Destroyed = true;
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Transform child in go.transform.m_Children.ToArray()) DestroyGameObject(child.gameObject);
			Component[] components = go.m_Components.ToArray();
			foreach (Component c in components) Disable(c as MonoBehaviour);
			foreach (Component c in components)
			{
				if (!(c is Transform)) DestroyComponent(c);
			}
			Transform t = go.transform;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			t.m_Parent = null;
			t.m_Destroyed = true;
			go.m_Destroyed = true;
			s_Objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				s_Behaviours.Remove(mb);
			}
			if (c is Behaviour) s_Tickers.Remove((Behaviour)c);
			c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb == null) return;
			StopCoroutines(mb, r => true);
			s_Invokes.RemoveAll(i => ReferenceEquals(i.m_Owner, mb));
			if (mb.m_OnEnabled)
			{
				mb.m_OnEnabled = false;
				Call(mb, "OnDisable");
			}
		}

		/// <summary>Instantiate: clones a GameObject (or a component's GameObject) with its components, the
		/// fields Unity serializes and its children; references inside the copied tree point at the copies.</summary>
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject copy;
			s_Suspend++;
			int building = s_BuildingAsset;
			s_BuildingAsset = 0;
			try
			{
				copy = CloneTree(source, map, sources);
				foreach (Component c in sources) CopyFields(c, map[c], map, 0);
				copy.name = source.name + "(Clone)";
				Transform t = copy.transform;
				if (parent != null) t.SetParent(parent, false);
				if (position.HasValue) t.position = position.Value;
				if (rotation.HasValue) t.rotation = rotation.Value;
			}
			finally
			{
				s_Suspend--;
				s_BuildingAsset = building;
			}
			RefreshTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name);
			go.m_Active = source.m_Active;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			Transform st = source.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform) continue;
				Component copy = AddComponent(go, c.GetType());
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in st.m_Children)
			{
				Transform ct = CloneTree(child.gameObject, map, sources).transform;
				ct.m_Parent = t;
				t.m_Children.Add(ct);
			}
			return go;
		}

		/// <summary>The fields a clone copies: those Unity serializes (public or [SerializeField], not static,
		/// readonly or [NonSerialized]) of a type Unity serializes, the backing fields of auto-properties, and
		/// all such fields of the stand-in's own types.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !CanSerialize(f.FieldType)) continue;
					// Backing fields of auto-properties are copied here even without [field:
					// SerializeField]; Unity serializes them only with that attribute.
					if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.IsDefined(typeof(CompilerGeneratedAttribute), false))
					{
						list.Add(f);
					}
				}
			}
			s_Fields[type] = fields = list.ToArray();
			return fields;
		}

		/// <summary>As Unity's serializer does, a serialized string left null is made empty, a serialized
		/// array or list left null is made empty and a serializable class left null is made, down a few levels.</summary>
		static void FillSerialized(object target, int depth)
		{
			// Here nested classes are made at most four levels deep (depth 0 to 3); Unity's
			// serializer goes down to its depth limit of ten.
			if (depth > 3) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type ft = f.FieldType;
				if (ft == typeof(string) && f.GetValue(target) == null) f.SetValue(target, string.Empty);
				if (f.GetValue(target) != null || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsValueType) continue;
				object value = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : null;
				if (value == null) continue;
				f.SetValue(target, value);
				if (!ft.IsArray && !ft.IsGenericType) FillSerialized(value, depth + 1);
			}
		}

		internal static bool CanSerialize(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// A jagged array or a list of lists passes here, because only the element type is
			// checked again; Unity's serializer does not support such nested containers.
			if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.Assembly == typeof(object).Assembly) return false;
			return t.IsSerializable;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object uo = value as Object;
			if (uo != null)
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = value.GetType();
			// A plain object nested more than seven levels below the component is returned as is,
			// so the clone shares it with its source; Unity's serializer copies serializable
			// classes by value.
			if (t.IsPrimitive || t.IsEnum || value is string || depth > 7) return value;
			if (t.IsArray)
			{
				Array a = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			// As Unity's serializer does, a class is made by its default constructor (its other fields keep their initial values).
			object result = t.IsValueType ? value : t.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
			CopyFields(value, result, map, depth + 1);
			return result;
		}
	}
}
