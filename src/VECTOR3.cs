using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// A position or direction as packets carry it: three floats, packed.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct VECTOR3
{
	public float x;
	public float y;
	public float z;

	public VECTOR3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public Vector3 ToVector3()
	{
		return new Vector3(x, y, z);
	}

	internal VECTOR3(SimpleBinaryReader reader)
	{
		x = reader.ReadSingle();
		y = reader.ReadSingle();
		z = reader.ReadSingle();
	}
}
