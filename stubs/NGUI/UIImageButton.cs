// Stand-in for NGUI's UIImageButton, with the members the game's own copy of it added (title,
// SetDisable): a button that shows its state by swapping its target sprite between the normal and
// disabled sprite names. Its clicks are handled by the UIButtonMessage beside it. Written from the
// game's callers; nothing is drawn.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public UILabel title;

	bool mEnabled = true;

	public bool isEnabled
	{
		get
		{
			if (!enabled || !mEnabled)
			{
				return false;
			}
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			if (target == null)
			{
				target = GetComponentInChildren<UISprite>();
			}
			string name = value ? normalSprite : disabledSprite;
			if (target != null && !string.IsNullOrEmpty(name))
			{
				target.spriteName = name;
			}
		}
	}

	public void SetDisable(bool disable)
	{
		isEnabled = !disable;
	}
}
