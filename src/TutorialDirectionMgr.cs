using System.Collections;
using UnityEngine;

/// <summary>
/// The directed opening of the first stages ("TutorialObj"): KASpawner turns the main camera off
/// and leaves the start to it. The direction plays, then the main camera comes back and the
/// player is spawned.
/// </summary>
public class TutorialDirectionMgr : MonoBehaviour
{
	public Animation direction;
	public string directionAnim;

	public void StartTutorialDirection()
	{
		TutorialCutSceneManager cutScene = base.GetComponentInChildren<TutorialCutSceneManager>();
		if (cutScene != null)
		{
			cutScene.StartBGM();
		}
		base.StartCoroutine(this.PlayDirection());
	}

	private IEnumerator PlayDirection()
	{
		if (this.direction != null && !string.IsNullOrEmpty(this.directionAnim) && this.direction[this.directionAnim] != null)
		{
			this.direction.Play(this.directionAnim);
			yield return new WaitForSeconds(this.direction[this.directionAnim].length);
		}
		GameObject mainCamera = GameObject.FindWithTag("MainCamera");
		if (mainCamera != null)
		{
			mainCamera.GetComponent<Camera>().enabled = true;
		}
		KASpawner spawner = Object.FindObjectOfType<KASpawner>();
		if (spawner != null)
		{
			spawner.ReStart();
		}
		base.gameObject.SetActive(false);
	}
}
