// Stand-in for the camera-path asset's animator: playing runs through the path in animationTime
// seconds and fires each event as it is passed. The camera is not moved.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
	public float animationTime = 10f;

	private bool playing;
	private float progress;
	private float passed = -1f;

	public void Play()
	{
		if (progress >= 1f)
		{
			progress = 0f;
			passed = -1f;
		}
		playing = true;
	}

	public void Pause()
	{
		playing = false;
	}

	void Update()
	{
		if (!playing)
			return;
		progress = animationTime > 0f ? Mathf.Min(1f, progress + Time.deltaTime / animationTime) : 1f;
		CameraPath path = GetComponent<CameraPath>();
		foreach (CameraPathEvent pathEvent in path.eventList.events.ToArray())
		{
			float at = path.PathPercent(pathEvent);
			if (at > passed && at <= progress && pathEvent.type == CameraPathEvent.Types.Call && pathEvent.target != null)
				pathEvent.target.SendMessage(pathEvent.methodName);
		}
		passed = progress;
		if (progress >= 1f)
			playing = false;
	}
}
