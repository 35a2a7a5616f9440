/*
 * Fills one guild's panel in the guild war HUD: name, mark from the HUD's atlas, grade icon and
 * member class icons. It also colors the name and turns the Direction arrow when the guild is the
 * player's own.
 */
using UnityEngine;

public class GuildDataControl : MonoBehaviour
{
	public UILabel 		GuildName;
	public UISprite 	GuildMark;
	public UISprite 	GuildGrade;
	public GameObject[]	Members = new GameObject[3];

	public void InitGuildData(stSquadInfo stInfo, bool bLeft)
	{		
		GuildName.text = stInfo.GuildName;
		GuildMark.atlas = GuildWar_HUD.GetInstance().GetGuildMark(stInfo.GuildMarkIndex);
		GuildMark.spriteName = "guild_mark_" + stInfo.GuildMarkIndex.ToString();

		GuildGrade.atlas = ResManager.Instance.LoadAtlas("Atlas/GuildWarGradeIconAtlas");
		
		// Grade 7 gives "ICN_GUILD3VS_007", 0 gives "ICN_GUILD3VS_014" and 12 gives
		// "ICN_GUILD3VS_012"; a negative grade leaves the sprite unchanged.
		if(stInfo.GuildGrade < 10 && stInfo.GuildGrade > 0)
			GuildGrade.spriteName = ("ICN_GUILD3VS_00"+stInfo.GuildGrade.ToString());
		else if(stInfo.GuildGrade < 10 && stInfo.GuildGrade == 0)
			GuildGrade.spriteName = ("ICN_GUILD3VS_014");
		else if(stInfo.GuildGrade >= 10)
			GuildGrade.spriteName = ("ICN_GUILD3VS_0"+stInfo.GuildGrade.ToString());
		
		// memberLevel's length drives the loop, and the same index reads memberClass and the
		// three-slot Members array.
		for(int i =0; i< stInfo.memberLevel.Length; i++)
		{
			SetGuildMember(i, stInfo.memberClass[i], stInfo.memberLevel[i]);
		}


		if(stInfo.GuildName.Equals(GAME.GetInstance().guildInfo.strGuildName))
		{
			GuildName.color = new Color(0f, 1f, 0.78431374f);
			
			// The own guild's side sets the arrow's Y rotation: 0 for the left panel, 180 for the
			// right.
			if(bLeft)
				GuildWar_HUD.GetInstance().Direction.transform.localRotation = Quaternion.Euler(0f,0f,0f);
			else if(!bLeft)
				GuildWar_HUD.GetInstance().Direction.transform.localRotation = Quaternion.Euler(0f,180f,0f);
		}
		else if(!stInfo.GuildName.Equals(GAME.GetInstance().guildInfo.strGuildName))
		{
			GuildName.color = new Color(0.88235295f, 0.29411766f, 0f);
		}
	}

	public void SetGuildMember(int nIndex, int nClassIndex, int nLevel)
	{
		Members[nIndex].GetComponent<ClassIconInfo>().InitClassIcon(nIndex, nClassIndex, nLevel, false, CALRERO.CLASS_ICON_TYPE.GUILD_WAR);
	}
}
