using UnityEngine;

/// <summary>
/// The scene's "CameraWalk" object: camera moves played for the player's skills. While a walk
/// plays the camera controller leaves the camera to it; StopCurrentCameraWalk hands it back.
/// </summary>
public class CameraWalkManager : MonoBehaviour
{
	public CameraController camCon;

	/// <summary>
	/// Readies the walks for a newly spawned player: any walk still playing for the previous one
	/// is stopped.
	/// </summary>
	public void InitCamAinForPC()
	{
		if (this.camCon == null && GAME.GetInstance().CameracontrollerObj != null)
		{
			this.camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
		}
		this.StopCurrentCameraWalk();
	}

	public void StopCurrentCameraWalk()
	{
		Animation walk = base.GetComponentInChildren<Animation>();
		if (walk != null)
		{
			walk.Stop();
		}
		if (this.camCon != null)
		{
			this.camCon.endCameraWalk();
		}
	}
}
