using UnityEngine;

/// <summary>
/// Shown after a new character is bought: the class the player now has.
/// </summary>
public class UICharExplain : MonoBehaviour
{
	public UISprite ClassIcon;

	public void SetExplain(int classType)
	{
		this.ClassIcon.spriteName = "cha_change_icon_pc" + classType;
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
