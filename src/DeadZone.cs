/*
 * Trigger component whose enter handler is empty, so overlaps do nothing.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{		
	void OnTriggerEnter(Collider other)
	{
	}
}
