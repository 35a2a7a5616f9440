// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): base of the game's scripts. The engine
// finds Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by reflection (public or not) and
// runs coroutines and Invoke calls from its frame loop (see Engine).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnabled;

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object routine = Engine.Invoke(this, methodName, value, true);
			return routine is IEnumerator ? Engine.StartCoroutine(this, (IEnumerator)routine, methodName) : null;
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_MethodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		/// <summary>
		/// If the method name is not found, the call is later skipped without a message. Unity logs
		/// an error for it.
		/// </summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.s_Invokes.RemoveAll(i => ReferenceEquals(i.m_Owner, this)); }
		public void CancelInvoke(string methodName) { Engine.s_Invokes.RemoveAll(i => ReferenceEquals(i.m_Owner, this) && i.m_Method == methodName); }
		public bool IsInvoking() { return Engine.s_Invokes.Exists(i => ReferenceEquals(i.m_Owner, this)); }
		public bool IsInvoking(string methodName) { return Engine.s_Invokes.Exists(i => ReferenceEquals(i.m_Owner, this) && i.m_Method == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
