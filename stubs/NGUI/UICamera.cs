// Stand-in for NGUI's UICamera: the camera component that turns touches into messages (OnClick,
// OnPress, OnSelect...) sent to the object hit. There is no touch input here: Notify sends a
// message to an object, and a copy to the generic event handler, as a touch would. It keeps the
// list of enabled UI cameras and the last hit. Written from the game's callers; nothing is drawn.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static BetterList<UICamera> list = new BetterList<UICamera>();

	/// <summary>
	/// An object that gets a copy of every message sent to the UI.
	/// </summary>
	public static GameObject genericEventHandler;

	public static RaycastHit lastHit;
	public static Vector3 lastWorldPosition = Vector3.zero;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>
	/// Sends funcName (with obj, when not null) to go, and a copy to the generic event handler.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			if (genericEventHandler != null && genericEventHandler != go)
			{
				genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
