/*
 * Waypoints that report arrival: PCPathNode serves the player's AutoPC, and PathNode serves NPC
 * AIControllers walking toward it.
 */
using UnityEngine;

public class PCPathNode : MonoBehaviour {
	
	
	public PCPathNode nextPN;
	public float      delay;
	public float      SightRadius;
	public GateManager gateManager;
	
	public void TriggerEvent(Controller con)
	{
		// Only a PlayerController with an AutoPC in its children is handled.
		PlayerController pc = con as PlayerController;
		if (pc)
		{
			AutoPC auto = pc.gameObject.GetComponentInChildren<AutoPC>();
			if (auto)
			{

				// The two conditions exclude each other, because the first needs a non-null
				// target, so OnArrival runs at most once per call.
				if(auto.targetPathNode == this)
				{
					auto.OnArrival(this);
				}

				if(auto.bUseAuto == true && auto.targetPathNode == null)
				{
					auto.OnArrival(this);
				}
				
			}
		}
	} 
}

public class PathNode : MonoBehaviour {
	
	
	public PathNode nextPN;
	
	void OnTriggerEnter(Collider other)
	{
		// Arrival counts only for a solid collider whose AIController currently targets this node.
		if (!other.isTrigger && other.gameObject.GetComponent<AIController>() && other.gameObject.GetComponent<AIController>().targetPathNode == this)
		{
			other.gameObject.GetComponent<AIController>().OnArrival();
		}
	}
	
}
