// Stand-in for the camera-path asset's event: when the animation passes it, a Call event calls
// methodName on target.
using System;
using UnityEngine;

[Serializable]
public class CameraPathEvent
{
	public enum Types
	{
		Broadcast,
		Call
	}

	public Types type;
	public GameObject target;
	public string methodName;
	public CameraPathControlPoint from;
	public CameraPathControlPoint to;
	public float percent;
}
