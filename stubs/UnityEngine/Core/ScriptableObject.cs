// Stand-in for the Unity engine (UnityEngine.ScriptableObject): a data object; CreateInstance sends
// Awake and OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Call(so, "Awake");
			Engine.Call(so, "OnEnable");
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			return CreateInstance(Resources.FindType(className, typeof(ScriptableObject)));
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
