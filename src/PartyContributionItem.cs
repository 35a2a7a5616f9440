/*
 * Writes five strings, in order, into the UILabels found under this row: rank, name with class,
 * damage caption, damage, and share.
 */
using UnityEngine;
using CALRERO;

internal class PartyContributionItem : MonoBehaviour
{
	public void InitInfo(stPartyDungeonContribution scData, uint iTotalDamage, int _iIndex)
	{
		string szDamagePercent = string.Empty;
		if (iTotalDamage == 0)
		{
			szDamagePercent = "0.00%";
		}
		else
		{
			// Two-decimal percent, e.g. 250 of 1000 gives "(25.00%)"; the zero-total text has no
			// parentheses.
			szDamagePercent = string.Format("({0:F2}%)", (scData.Damage / (float)iTotalDamage) * 100.0f);
		}
		
		string[] strings = { _iIndex.ToString(), scData.userName + " - " + Data.GetString_UI("STRING_UI_AVATARMAKE_NAME_00" + scData.ClassCode), Data.GetString_UI("STRING_UI_PARTY_ACHIEVE_LABEL_DAMAGE"), scData.Damage.ToString(), szDamagePercent };
		
		UILabel[] uilabels = gameObject.GetComponentsInChildren<UILabel>();
		for (int i = 0; i < uilabels.Length; i++)
		{
			uilabels[i].text = strings[i];
		}
	}
}
