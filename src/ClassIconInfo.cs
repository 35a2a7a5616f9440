using CALRERO;
using UnityEngine;

/// <summary>
/// A class icon with the character's level; Background marks the selected one. In the soul screen a
/// touch picks that character's souls.
/// </summary>
public class ClassIconInfo : MonoBehaviour
{
	public UISprite Icon;
	public UILabel Level;
	public UISprite Background;

	private int m_nClassType;
	private int m_nCharIndex = -1;

	public void InitClassIcon(int nIndex, int nClassType, int nLevel, bool bSelected, CLASS_ICON_TYPE eType)
	{
		this.m_nClassType = nClassType;
		this.Icon.spriteName = "cha_change_icon_pc" + nClassType;
		this.Level.text = nLevel.ToString();
		this.Background.enabled = bSelected;
	}

	public void InitClassIconInSoul(int nClassType, int nCharIndex, int nSelectedCharIndex)
	{
		this.m_nCharIndex = nCharIndex;
		this.InitClassIcon(nCharIndex, nClassType, GAME.GetInstance().accountInfo.stCharInfo[nCharIndex].nLevel, nCharIndex == nSelectedCharIndex, CLASS_ICON_TYPE.HOME);
	}

	public void OnClick()
	{
		SoulFunctionControl soulFunction = base.GetComponentInParent<SoulFunctionControl>();
		if (soulFunction != null && this.m_nCharIndex >= 0)
		{
			soulFunction.SelectClass(this.m_nClassType, this.m_nCharIndex);
		}
	}
}
