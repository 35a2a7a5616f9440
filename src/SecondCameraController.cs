using UnityEngine;

/// <summary>
/// Points the sub camera (tag SUB_CAMERA) at one fighter for the versus intro: the camera stands
/// in front of the target, to its left or right by the fighter's side, and looks at it.
/// </summary>
public class SecondCameraController : MonoBehaviour
{
	public float distance = 3f;
	public float height = 1.5f;
	public float side = 1f;
	private Transform target;
	private Vector3 targetPos;
	private bool bEntityOne;
	private Camera cam;

	private void Awake()
	{
		this.cam = base.GetComponent<Camera>();
		if (this.cam == null)
		{
			GameObject sub = GameObject.FindWithTag("SUB_CAMERA");
			if (sub != null)
			{
				this.cam = sub.GetComponent<Camera>();
			}
		}
	}

	public void SetTarget(Transform newTarget, bool bEntityOne)
	{
		this.target = newTarget;
		this.bEntityOne = bEntityOne;
	}

	/// <summary>
	/// With no opponent in the match the camera looks at that side's start point instead.
	/// </summary>
	public void SetDefaultTarget(bool bEntityOne)
	{
		this.target = null;
		this.bEntityOne = bEntityOne;
		this.targetPos = Vector3.zero;
		SpawnPoint[] points = Object.FindObjectsOfType<SpawnPoint>();
		for (int i = 0; i < points.Length; i++)
		{
			if (points[i].playerIndex == (bEntityOne ? 1 : 2))
			{
				this.targetPos = points[i].transform.position;
			}
		}
	}

	private void LateUpdate()
	{
		if (this.cam == null)
		{
			return;
		}
		Vector3 pos = this.targetPos;
		Vector3 forward = Vector3.forward;
		if (this.target != null)
		{
			pos = this.target.position;
			forward = this.target.forward;
		}
		Vector3 right = Vector3.Cross(Vector3.up, forward);
		Vector3 look = pos + Vector3.up * this.height;
		this.cam.transform.position = look + forward * this.distance + right * (this.bEntityOne ? this.side : -this.side);
		this.cam.transform.LookAt(look);
	}
}
