// Stand-in for the Unity engine: renderers and particle systems hold what callers set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; }
		/// <summary>
		/// True here whenever the renderer is enabled and its object is active; in Unity it means
		/// some camera renders it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public string sortingLayerName { get; set; }
		public int sortingOrder { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public bool useLightProbes { get; set; }
		public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
		/// <summary>
		/// Both material getters return the shared objects; Unity's materials and material return
		/// copies made for this renderer, so edits here reach every holder.
		/// </summary>
		public Material[] materials { get { return m_Materials; } set { sharedMaterials = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material material
		{
			get
			{
				if (sharedMaterial == null) sharedMaterial = new Material((Shader)null);
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public Renderer()
		{
			enabled = true;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; }
		public Mesh sharedMesh { get; set; }
		public Transform rootBone { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; }
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }
		public bool isStopped { get { return !m_Playing; } }
		public bool loop { get; set; }
		public float duration { get; set; }
		public float startDelay { get; set; }
		public float startLifetime { get; set; }
		public float startSpeed { get; set; }
		public float startSize { get; set; }
		public Color startColor { get; set; }
		public float playbackSpeed { get; set; }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			m_Playing = true;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = true;
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_Playing = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_Playing = false;
		}

		/// <summary>
		/// Leaves isStopped true after a pause; in Unity a paused system is neither playing nor
		/// stopped.
		/// </summary>
		public void Pause() { m_Playing = false; }
		public void Clear() { }
		public void Simulate(float t) { }
	}
}
