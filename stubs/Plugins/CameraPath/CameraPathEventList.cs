// Stand-in for the camera-path asset's event list: events placed between two points of the path.
using System;
using System.Collections.Generic;

[Serializable]
public class CameraPathEventList
{
	public List<CameraPathEvent> events = new List<CameraPathEvent>();

	public CameraPathEvent AddEvent(CameraPathControlPoint from, CameraPathControlPoint to, float percent)
	{
		CameraPathEvent pathEvent = new CameraPathEvent { from = from, to = to, percent = percent };
		events.Add(pathEvent);
		return pathEvent;
	}
}
