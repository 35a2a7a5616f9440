/*
 * Value helpers for Vector3; since Vector3 is a struct, each returns a new vector and leaves the
 * one passed in unchanged.
 */
using UnityEngine;

public static class Vector3Extensions
{
	public static Vector2 ToVector2(this Vector3 var)
	{
		return new Vector2(var.x, var.y);
	}

	public static Vector3 SetX(this Vector3 var, float x)
	{
		return new Vector3(x, var.y, var.z);
	}

	public static Vector3 SetY(this Vector3 var, float y)
	{
		return new Vector3(var.x, y, var.z);
	}

	public static Vector3 SetZ(this Vector3 var, float z)
	{
		return new Vector3(var.x, var.y, z);
	}

	public static Vector3 RotateX(this Vector3 var, float angle)
	{
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);

		return new Vector3(var.x, (cos * var.y) + (sin * var.z), (cos * var.z) - (sin * var.y));
	}

	/// <summary>
	/// Angles are in radians, as Mathf.Sin takes them; RotateY of (1,0,0) by π/2 gives (cos·1, 0,
	/// −sin·1) = (0,0,−1).
	/// </summary>
	public static Vector3 RotateY(this Vector3 var, float angle)
	{
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);

		return new Vector3((cos * var.x) + (sin * var.z), var.y, (cos * var.z) - (sin * var.x));
	}

	public static Vector3 RotateZ(this Vector3 var, float angle)
	{
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);

		return new Vector3((cos * var.x) + (sin * var.y), (cos * var.y) - (sin * var.x), var.z);
	}

	public static bool IsInside(this Vector3 var, Vector3 min, Vector3 max)
	{
		// Bounds are inclusive: a point lying on min or max counts as inside.
		if (var.x < min.x || var.y < min.y || var.z < min.z || var.x > max.x || var.y > max.y || var.z > max.z)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// 기준 지점(point)에서 거리(distance)만큼 멀리있는 포지션 구하기
	/// </summary>
	/// <param name="var"></param>
	/// <param name="point"></param>
	/// <param name="distance"></param>
	/// <returns></returns>
	public static Vector3 AwayFromPoint(this Vector3 var, Vector3 point, float distance)
	{
		// Moving (3,0,0) away from (0,0,0) by 2 gives (5,0,0); if var equals point, normalized is
		// zero and var comes back unchanged.
		Vector3 dir = (var - point).normalized;

		return var + (dir * distance);
	}
}
