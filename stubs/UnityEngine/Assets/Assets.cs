// Stand-in for the Unity engine: asset types that hold what callers set (blank placeholders when the
// art is missing; nothing is drawn or played).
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

	public class RuntimeAnimatorController : Object
	{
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
