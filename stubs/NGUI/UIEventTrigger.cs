// Stand-in for NGUI's UIEventTrigger, with SetOnClick that the game's own copy of it added: it
// runs its lists on the messages a touch sends (OnPress, OnClick). Written from the game's
// callers; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (enabled)
		{
			EventDelegate.Execute(pressed ? onPress : onRelease);
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			EventDelegate.Execute(onClick);
		}
	}

	/// <summary>
	/// Makes callback the only call of a click.
	/// </summary>
	public void SetOnClick(EventDelegate.Callback callback)
	{
		EventDelegate.Set(onClick, callback);
	}
}
