using UnityEngine;

/// <summary>
/// The account's characters as class icons (ClassIconInfo), the selected one marked.
/// </summary>
public class ClassGridControl : MonoBehaviour
{
	public ClassIconInfo[] ClassIcons;

	public void InitClassGrid(CALRERO.CLASS_ICON_TYPE eType)
	{
		stAccountInfo account = GAME.GetInstance().accountInfo;
		for (int i = 0; i < this.ClassIcons.Length; i++)
		{
			bool bHave = i < account.stCharInfo.Count;
			this.ClassIcons[i].gameObject.SetActive(bHave);
			if (bHave)
			{
				stCharacterInfo info = account.stCharInfo[i];
				this.ClassIcons[i].InitClassIcon(i, info.nClassType, info.nLevel, i == account.nSelectedCharIndex, eType);
			}
		}
	}
}
