// Stand-in for the Unity engine (UnityEngine.Animator): keeps its parameters and the state last played;
// the state's normalized time runs on with the frame loop (one second a loop). Its controller's state
// machine (RuntimeAnimatorController) picks the first state, takes the transitions that a trigger or a
// bool starts and moves a state on when its clip has played. A state's clip is named as the state; the
// clips' events, which a model's prefab lists ("clip, time, function" in m_ClipEvents), are sent to the
// animator's object as the clip's time passes theirs.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
		string m_State = "";
		float m_Time;
		string[] m_ClipEvents = new string[0];

		public Animator()
		{
			speed = 1f;
		}

		public float speed { get; set; }
		public bool applyRootMotion { get; set; }
		RuntimeAnimatorController m_Controller;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				if (value != null && value.m_Start.Length > 0) Play(value.m_Start);
			}
		}
		public AnimatorCullingMode cullingMode { get; set; }
		public int layerCount { get { return 1; } }

		internal override void Tick()
		{
			string state = m_State;
			float from = m_Time;
			m_Time += Time.deltaTime * speed;
			foreach (string clipEvent in m_ClipEvents)
			{
				string[] e = clipEvent.Split(',');
				float at = float.Parse(e[1], System.Globalization.CultureInfo.InvariantCulture);
				if (m_State == state && e[0].Trim() == state && from < at && m_Time >= at) gameObject.SendMessage(e[2].Trim(), SendMessageOptions.DontRequireReceiver);
			}
			if (m_State != state || m_Controller == null || m_Time < 1f) return;
			foreach (string[] after in m_Controller.m_After)
			{
				if (after[0] == m_State && (after[1] == null || GetInteger(after[1]).ToString() == after[2]))
				{
					Play(after[3]);
					return;
				}
			}
		}

		/// <summary>A trigger, or a bool set true, that starts one of the controller's transitions moves to its state.</summary>
		bool Transit(int id)
		{
			string state;
			if (m_Controller == null || !m_Controller.m_On.TryGetValue(id, out state)) return false;
			Play(state);
			return true;
		}

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (char ch in name)
			{
				crc ^= ch;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			return (int)~crc;
		}

		T Get<T>(int id)
		{
			object v;
			return m_Parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T);
		}

		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

		public void SetBool(int id, bool value)
		{
			m_Parameters[id] = value;
			if (value) Transit(id);
		}
		public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Parameters[id] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
		public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Parameters[id] = value; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		public void SetTrigger(int id)
		{
			// A trigger that starts a transition is used up by it.
			m_Parameters[id] = !Transit(id);
		}
		public void ResetTrigger(string name) { SetBool(name, false); }
		public void ResetTrigger(int id) { SetBool(id, false); }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_State = stateName.Substring(stateName.LastIndexOf('.') + 1);
			m_Time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Rebind() { m_State = ""; m_Time = 0f; }
		public void Update(float deltaTime) { m_Time += deltaTime * speed; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Name = m_State;
			info.m_Time = m_Time;
			return info;
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = m_State;
			clip.length = 1f;
			AnimationInfo info = new AnimationInfo();
			info.m_Clip = clip;
			return new[] { info };
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_Time;

		public float normalizedTime { get { return m_Time; } }
		public float length { get { return 1f; } }
		public bool loop { get { return false; } }
		public int nameHash { get { return fullPathHash; } }
		public int shortNameHash { get { return Animator.StringToHash(m_Name ?? ""); } }
		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + m_Name); } }
		public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name; }
		public bool IsTag(string tag) { return false; }
	}

	public struct AnimationInfo
	{
		internal AnimationClip m_Clip;

		public AnimationClip clip { get { return m_Clip; } }
		public float weight { get { return 1f; } }
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate,
		CullUpdateTransforms,
		CullCompletely
	}
}
