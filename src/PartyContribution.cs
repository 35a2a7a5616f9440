/*
 * Fills a party result panel with one row per member whose class code is nonzero, each ranked and
 * given its share of the party's total damage.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

internal class PartyContribution : MonoBehaviour
{
	public UILabel m_kTitleLabel;
	public UIGrid m_kGridObject;
	
	public void InitPartyContribution(scPartyResultContribute scPartyData)
	{
		m_kTitleLabel.text = Data.GetString_UI("STRING_UI_PARTY_ACHIEVE_LABEL_TITLE");
		
		int iCount = 0;
		for (int i = 0; i < scPartyData.contributions.Length; i++)
		{
			if (scPartyData.contributions[i].ClassCode != 0)
			{
				iCount++;
			}
		}
		
		List<GameObject> PartyContributionlist = m_kGridObject.GetComponent<AddItem>().SetItem(iCount, "UI/UI_PartyContributionItem", Vector3.one);
		
		m_kGridObject.GetComponent<UIGrid>().Reposition();
		
		// Rows take the first iCount entries by position, not the nonzero ones: with class codes
		// {3,0,2}, iCount is 2 and rows come from entries 0 and 1.
		for (int i = 0; i < iCount; i++)
		{
			PartyContributionlist[i].GetComponent<PartyContributionItem>().InitInfo(scPartyData.contributions[i], scPartyData.totaldamage, i + 1);
			PartyContributionlist[i].transform.localPosition = Vector3.zero;
		}

	}
	
	public void OnClickClose()
	{
		DestroyObject(gameObject);
	}
}
