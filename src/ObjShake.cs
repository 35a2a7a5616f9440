using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes a widget in place for a moment, as the combo counter does on each hit.
/// </summary>
public class ObjShake : MonoBehaviour
{
	public float duration = 0.2f;
	public float amount = 5f;
	private Vector3 origin;
	private bool bShaking;

	public void Shake()
	{
		if (!this.bShaking)
		{
			this.origin = base.transform.localPosition;
		}
		base.StopCoroutine("ShakeRoutine");
		base.StartCoroutine("ShakeRoutine");
	}

	private IEnumerator ShakeRoutine()
	{
		this.bShaking = true;
		float end = Time.time + this.duration;
		while (Time.time < end)
		{
			Vector2 offset = Random.insideUnitCircle * this.amount;
			base.transform.localPosition = this.origin + new Vector3(offset.x, offset.y, 0f);
			yield return null;
		}
		base.transform.localPosition = this.origin;
		this.bShaking = false;
	}
}
