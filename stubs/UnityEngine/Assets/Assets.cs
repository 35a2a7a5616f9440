// Stand-in for the Unity engine: asset types that hold what callers set (blank placeholders when the
// art is missing; nothing is drawn or played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		internal Material() : this((Shader)null)
		{
		}

		readonly System.Collections.Generic.Dictionary<string, float> m_Floats = new System.Collections.Generic.Dictionary<string, float>();

		public Shader shader { get; set; }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float v;
			return m_Floats.TryGetValue(propertyName, out v) ? v : 0f;
		}
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class Font : Object
	{
	}

	public sealed class Sprite : Object
	{
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>
	/// An animator controller's state machine, read from a ".controller" text file of the resources
	/// folder (the art's own asset is not used), one statement a line ("#" starts a comment):
	///   start = state          the state the animator enters first
	///   on parameter = state   a trigger (or a bool set true) moves any state to this one
	///   after state = next     the state moves on when its clip has played once
	///   after state if parameter value = next
	///                          ... if the integer parameter has that value (the first match wins)
	/// A blank controller (missing art) has no states.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal string m_Start = "";
		internal readonly Dictionary<int, string> m_On = new Dictionary<int, string>();
		internal readonly List<string[]> m_After = new List<string[]>();

		internal static RuntimeAnimatorController Read(string text)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.Length == 0 || line.StartsWith("#") || eq < 0) continue;
				string key = line.Substring(0, eq).Trim(), state = line.Substring(eq + 1).Trim();
				if (key == "start") controller.m_Start = state;
				else if (key.StartsWith("on ")) controller.m_On[Animator.StringToHash(key.Substring(3).Trim())] = state;
				else if (key.StartsWith("after "))
				{
					// from state, then the condition's parameter and value if any, then the next state
					string[] words = key.Substring(6).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					controller.m_After.Add(words.Length == 4 && words[1] == "if" ? new[] { words[0], words[2], words[3], state } : new[] { words[0], null, null, state });
				}
			}
			return controller;
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public int[] triangles { get; set; }
		public Bounds bounds { get; set; }
		public int subMeshCount { get; set; }

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
	}

	/// <summary>A downloaded bundle holds no data: its assets are loaded from the resources folder by name.</summary>
	public sealed class AssetBundle : Object
	{
		public Object Load(string name) { return Resources.Load(name); }
		public Object Load(string name, System.Type type) { return Resources.Load(name, type); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
