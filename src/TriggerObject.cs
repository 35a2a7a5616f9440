using UnityEngine;

/// <summary>
/// A level object that a spawner's trigger shows (or hides, when bActivate is off).
/// </summary>
public class TriggerObject : MonoBehaviour
{
	public bool bActivate = true;

	public void TriggerEvent()
	{
		base.gameObject.SetActive(this.bActivate);
	}
}
