using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The opening movie shown after the splash. It plays for movieLength seconds, then reports to
/// onFinishedMovie and goes away.
/// </summary>
public class MoviePlay : MonoBehaviour
{
	public float movieLength = 3f;
	public Action onFinishedMovie;

	public void Play()
	{
		base.StartCoroutine(this.CoPlay());
	}

	private IEnumerator CoPlay()
	{
		yield return new WaitForSeconds(this.movieLength);
		if (this.onFinishedMovie != null)
		{
			this.onFinishedMovie();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
