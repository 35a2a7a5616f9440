// Stand-in for the camera-path asset's path: its control points in order and its events.
using System.Collections.Generic;
using UnityEngine;

public class CameraPath : MonoBehaviour
{
	public List<CameraPathControlPoint> points = new List<CameraPathControlPoint>();
	public CameraPathEventList eventList = new CameraPathEventList();

	public int numberOfPoints
	{
		get { return points.Count; }
	}

	public CameraPathControlPoint GetPoint(int index)
	{
		return points[index];
	}

	public void AddPoint(CameraPathControlPoint point)
	{
		points.Add(point);
	}

	public void InsertPoint(CameraPathControlPoint point, int index)
	{
		points.Insert(index, point);
	}

	// Where an event sits along the whole path, 0 at the first point and 1 at the last.
	public float PathPercent(CameraPathEvent pathEvent)
	{
		int last = points.Count - 1;
		if (last <= 0)
			return 1f;
		float from = points.IndexOf(pathEvent.from);
		float to = points.IndexOf(pathEvent.to);
		return (from + (to - from) * pathEvent.percent) / last;
	}
}
