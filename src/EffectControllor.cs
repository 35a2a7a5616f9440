using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled effect: RecycleStart plays its particles again from the start, and ActiveCheck turns
/// the effect off once its lifeTime has passed.
/// </summary>
public class EffectControllor : MonoBehaviour
{
	public float lifeTime = 1f;

	public void RecycleStart()
	{
		ParticleSystem[] particles = base.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].Clear();
			particles[i].Play();
		}
	}

	public IEnumerator ActiveCheck()
	{
		yield return new WaitForSeconds(this.lifeTime);
		base.gameObject.SetActive(false);
	}
}
