// Stand-in for the camera-path asset's control point: a position on the path, relative to the
// path object, and the direction the camera faces there.
using UnityEngine;

public class CameraPathControlPoint : MonoBehaviour
{
	public Vector3 localPosition;
	public Vector3 forwardControlPoint;
}
