// Stand-in for the Unity engine (UnityEngine.Behaviour): a component that can be enabled; enabling
// and disabling send OnEnable/OnDisable to script behaviours.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.Refresh(this);
			}
		}

		internal virtual void Tick()
		{
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}
}
