/*
 * Lets NPC pawns walk through colliderobj while other pawns still collide with it. Each
 * non-trigger PAWN-tagged collider entering this trigger is remembered once. If its Pawn is an
 * NPC, collision between it and colliderobj is ignored from then on.
 */
using UnityEngine;

public class OneSideBlock : MonoBehaviour {

	public Collider colliderobj;

	private System.Collections.Generic.List<GameObject> ContactNpcList = new System.Collections.Generic.List<GameObject>();

	void Start () {
	
	}
	void OnTriggerEnter(Collider other) // 최초로 도착한 오브젝트 
	{
		if(other.isTrigger)
			return;

		if(!other.gameObject.CompareTag("PAWN"))
			return;

		// The list makes each object pass the check only on its first entry. Later entries of the
		// same object do nothing.
		if (!isHitList(other.gameObject))
		{ 
			ContactNpcList.Add(other.gameObject);

			// Requires a Pawn on every PAWN-tagged object that enters.
			if(other.gameObject.GetComponent<Pawn>().bNPC )
				Physics.IgnoreCollision( colliderobj, other);
		}
	}

	void Update()
	{
	
	}

	private bool isHitList(GameObject hitGO)
	{
		for (int i = 0; i < ContactNpcList.Count; i++)
		{
			if (hitGO == ContactNpcList[i])
			{
				return true;
			}
		}

		return false;
	}
}
