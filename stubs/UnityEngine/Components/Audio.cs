// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioListener): nothing sounds; a source keeps
// what callers set and plays its clip's length in game time.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		float m_Delay;

		public AudioSource()
		{
			volume = 1f;
			pitch = 1f;
			playOnAwake = true;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public int priority { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			time = 0f;
			m_Delay = 0f;
		}

		public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

		public void PlayDelayed(float delay)
		{
			Play();
			m_Delay = delay;
		}

		/// <summary>
		/// Both one-shot overloads do nothing in this stub and leave isPlaying and time unchanged;
		/// Unity plays the clip once, mixed over whatever the source is already playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }

		internal override void Tick()
		{
			if (!isPlaying) return;
			if (m_Delay > 0f)
			{
				m_Delay -= Time.deltaTime;
				return;
			}
			time += Time.deltaTime * pitch;
			if (!loop && time >= (clip != null ? clip.length : 0f)) isPlaying = false;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; }
		public static bool pause { get; set; }
	}
}
