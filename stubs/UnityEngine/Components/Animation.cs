// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState): the legacy animation keeps its
// clips (a clip asked for by name is a blank one-second placeholder) and plays them in game time.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		AnimationState m_Playing;

		public Animation()
		{
			playAutomatically = true;
		}

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return m_Playing != null; } }

		public AnimationState this[string name] { get { return State(name); } }

		AnimationState State(string name)
		{
			AnimationState s;
			if (!m_States.TryGetValue(name, out s))
			{
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip();
				if (c.length <= 0f) c.length = 1f;
				c.name = name;
				m_States[name] = s = new AnimationState(name, c);
				s.wrapMode = wrapMode;
			}
			return s;
		}

		public AnimationClip GetClip(string name) { return State(name).clip; }
		public void AddClip(AnimationClip clip, string newName) { m_States[newName] = new AnimationState(newName, clip); }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }

		/// <summary>
		/// Gives true for any name, since State makes a placeholder state for it; Unity gives false
		/// when no such clip exists.
		/// </summary>
		public bool Play(string animation)
		{
			m_Playing = State(animation);
			m_Playing.time = 0f;
			return true;
		}

		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		/// <summary>
		/// Switches at once with no blend, where Unity fades the new clip in over fadeLength, 0.3
		/// seconds by default.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public bool IsPlaying(string name) { return m_Playing != null && m_Playing.name == name; }
		public void Stop() { m_Playing = null; }

		public void Stop(string name)
		{
			if (IsPlaying(name)) m_Playing = null;
		}

		/// <summary>
		/// The body is empty; Unity's Sample applies the current states' poses to the object.
		/// </summary>
		public void Sample() { }

		internal override void Tick()
		{
			if (m_Playing == null) return;
			m_Playing.time += Time.deltaTime * m_Playing.speed;
			WrapMode mode = m_Playing.wrapMode;
			if (m_Playing.time >= m_Playing.length && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever) m_Playing = null;
		}
	}

	public sealed class AnimationState
	{
		readonly string m_Name;
		readonly AnimationClip m_Clip;

		internal AnimationState(string name, AnimationClip clip)
		{
			m_Name = name;
			m_Clip = clip;
			speed = 1f;
			weight = 1f;
			enabled = true;
		}

		public string name { get { return m_Name; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public float time { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
