// Stand-in for NGUI's EventDelegate: a call to a method of a MonoBehaviour, kept by reference or by
// target and method name (as a prefab keeps it), run when the list it sits in is fired. Written
// from the game's callers; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;

		internal object ValueFor(Type type)
		{
			if (obj == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(obj))
			{
				return obj;
			}
			GameObject go = obj as GameObject;
			if (go == null && obj is Component)
			{
				go = ((Component)obj).gameObject;
			}
			if (go != null && type == typeof(GameObject))
			{
				return go;
			}
			if (go != null && typeof(Component).IsAssignableFrom(type))
			{
				return go.GetComponent(type);
			}
			return obj;
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	[NonSerialized] Callback mCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
		if (call != null)
		{
			mTarget = call.Target as MonoBehaviour;
			mMethodName = call.Method.Name;
		}
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		MethodInfo method = FindMethod();
		if (method != null)
		{
			mParameters = new Parameter[method.GetParameters().Length];
			for (int i = 0; i < mParameters.Length; ++i)
			{
				mParameters[i] = new Parameter();
			}
		}
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCallback = null; mParameters = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mCallback = null; mParameters = null; }
	}

	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo method = FindMethod();
				int count = method != null ? method.GetParameters().Length : 0;
				mParameters = new Parameter[count];
				for (int i = 0; i < count; ++i)
				{
					mParameters[i] = new Parameter();
				}
			}
			return mParameters;
		}
	}

	/// <summary>
	/// The target's method of that name. A target given as an object (as a prefab gives it) may be
	/// another MonoBehaviour of that object than the one with the method: that one becomes the target.
	/// </summary>
	MethodInfo FindMethod()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
		{
			return null;
		}
		MethodInfo method = FindMethod(mTarget.GetType());
		if (method == null)
		{
			foreach (MonoBehaviour mb in mTarget.GetComponents<MonoBehaviour>())
			{
				method = FindMethod(mb.GetType());
				if (method != null)
				{
					mTarget = mb;
					break;
				}
			}
		}
		return method;
	}

	MethodInfo FindMethod(Type type)
	{
		for (; type != null; type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name == mMethodName)
				{
					return method;
				}
			}
		}
		return null;
	}

	bool Matches(Callback call)
	{
		if (mCallback != null && mCallback.Equals(call))
		{
			return true;
		}
		return call != null && !ReferenceEquals(mTarget, null) && ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
	}

	/// <summary>
	/// Runs the call. A call whose target MonoBehaviour was destroyed is skipped.
	/// </summary>
	public bool Execute()
	{
		return Execute((object)null);
	}

	/// <summary>
	/// Runs the call; an argument the call has no value for takes fallback where it fits.
	/// </summary>
	internal bool Execute(object fallback)
	{
		if (!ReferenceEquals(mTarget, null) && mTarget == null)
		{
			return false;
		}
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		MethodInfo method = FindMethod();
		if (method == null)
		{
			return false;
		}
		ParameterInfo[] infos = method.GetParameters();
		object[] args = new object[infos.Length];
		for (int i = 0; i < infos.Length; ++i)
		{
			Parameter p = mParameters != null && i < mParameters.Length ? mParameters[i] : null;
			if (fallback != null && (p == null || p.obj == null) && infos[i].ParameterType.IsInstanceOfType(fallback))
				args[i] = fallback;
			else
				args[i] = p != null ? p.ValueFor(infos[i].ParameterType) : (infos[i].ParameterType.IsValueType ? Activator.CreateInstance(infos[i].ParameterType) : null);
		}
		method.Invoke(mTarget, args);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		Execute(list, null);
	}

	internal static void Execute(List<EventDelegate> list, object fallback)
	{
		if (list == null)
		{
			return;
		}
		// A copy, so that a call may change the list it was fired from.
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null)
			{
				del.Execute(fallback);
			}
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		foreach (EventDelegate del in list)
		{
			if (del != null && del.Matches(callback))
			{
				return del;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list != null)
		{
			list.Clear();
			list.Add(new EventDelegate(callback));
		}
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return false;
		}
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
