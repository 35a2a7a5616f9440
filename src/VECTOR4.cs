using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// A rotation as packets carry it: the four floats of a quaternion, packed.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct VECTOR4
{
	public float x;
	public float y;
	public float z;
	public float w;

	public Quaternion ToQuaternion()
	{
		return new Quaternion(x, y, z, w);
	}
}
