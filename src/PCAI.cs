using UnityEngine;

/// <summary>
/// Wandering for the computer-played heroes of the free battle tutorial: when their auto play has
/// no path node left, FindNewWay sends them to another path node of the level.
/// </summary>
public class PCAI : MonoBehaviour
{
	public NavMeshAgent nav;

	private void Awake()
	{
		this.nav = base.GetComponent<NavMeshAgent>();
	}

	public void FindNewWay()
	{
		PCPathNode[] nodes = Object.FindObjectsOfType<PCPathNode>();
		AutoPC autoPC = base.GetComponent<AutoPC>();
		if (nodes.Length == 0 || autoPC == null)
		{
			return;
		}
		autoPC.targetPathNode = nodes[Random.Range(0, nodes.Length)];
	}
}
