/*
 * Spins its object about the Z axis by subtracting speed from an accumulated angle every frame,
 * and clears the game's Indicator reference when destroyed.
 */
using UnityEngine;

public class IndicatorRotate : MonoBehaviour
{
	private float m_fRotZ;

	public float speed = 3f;

	private bool isRotation = true;

	public void StartRotation()
	{
		this.isRotation = true;
	}

	public void StopRotation()
	{
		this.isRotation = false;
	}

	private void OnDestroy()
	{
		GAME.GetInstance().Indicator = null;
	}

	private void Update()
	{
		this.m_fRotZ -= this.speed;
		base.gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, this.m_fRotZ);
	}
}
