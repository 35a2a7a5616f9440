/*
 * Draws one soul card: its name, grade, level and face sprite come from the soul's row in the soul
 * table, or every part is hidden for an empty card. A click opens a soul info popup placed under
 * the card's parent. The friend variant keeps a single popup on the friend info screen.
 */
using UnityEngine;
using CALRERO;

public class SoulCardBtnInfo : MonoBehaviour 
{
	[HideInInspector]
	public bool IsEmpty = true;
	private Soul m_soul;
	private GameObject m_soulInfo;

	public UISprite BGSprite;
	public UISprite GradeBG;
	public UISprite Grade;
	public UISprite Face;
	public UISprite LevelBG;
	public UISprite Selected;
	public UILabel Name;
	public UILabel Level;
	public GameObject Effect;
	
	public void InitSoulCard(int nIndex, Soul soul, bool bFriend = false)
	{
		m_soul = soul;
		
		// 스킬 데이터 참조
		System.Collections.Generic.List<string> stdata = Data.GetInstance().SOUL_Dic[m_soul.nSoulID];
		
		// 카드 값 설정
		if(soul.eCardType == CALRERO.SLOT_STATE.EQUIP) {
			if(LevelBG != null)
				LevelBG.enabled = true;
		} else if(soul.eCardType == CALRERO.SLOT_STATE.PASSIVE) {
			if(LevelBG != null)
				LevelBG.enabled = false;
		}
		
		Face.enabled = true;
		if(GradeBG != null)
			GradeBG.enabled = true;
		if(Grade != null)
			Grade.enabled = true;

		if(Name != null)
		{
			Name.enabled = true;
			Name.text = Data.GetString_NAMING(stdata[0]);
		}
		
		// The level label stays hidden in GUERILLA sub mode.
		if( GAME.GetInstance().playSubMode != PLAY_SUB_MODE.GUERILLA )
			Level.enabled = true;
		
		IsEmpty = false;

		if (bFriend)
		{
			// Friend cards build their grade sprites from the soul; for example, star level 3
			// gives "rank_ES_c03".
			GradeBG.spriteName = "itemslot02_0" + GAME.GetInstance().SoulMgr.GetSoulGradeName(soul.nGrade);
			Grade.spriteName = "rank_ES_c0" + soul.nStarLevel;
			Grade.MakePixelPerfect();
		}

		// 카드 등급에 따른 스킬 레벨 설정
		if(soul.eCardType == CALRERO.SLOT_STATE.EQUIP) {
			// Level 0 is shown as "1".
			if(m_soul.nLevel == 0) {
				Level.text = "1";
			} else if(m_soul.nLevel > 0) {
				Level.text = m_soul.nLevel.ToString();
			}
		}

		UIAtlas atlas = ResManager.Instance.LoadAtlas("Atlas/" + stdata[25]);
		UISpriteData spriteData = atlas.GetSprite(stdata[26]);
		
			// When the atlas has no such sprite, the face name is cleared and the face keeps its
			// previous atlas.
			if(spriteData == null) {
				Face.spriteName = string.Empty;
			} else if(spriteData != null) {
				Face.atlas = atlas;
				Face.spriteName = spriteData.name;
	  		}
	}
	
	
	public void InitEmptySoulCard(Soul soul)	{
		m_soul = soul;
		// The soul is still stored, so a click on an empty card passes it to the info popup.
		IsEmpty = true;
		
		Grade.enabled = false;
		Face.enabled = false;
		Name.enabled = false;
		Level.enabled = false;
		
		LevelBG.enabled = false;
		GradeBG.enabled = false;
		Grade.enabled = false;
	}
	
	public void PlaySound(float fTime)	{
	}
	
	public void OnClickSoulCard() {
		// Each click loads a new popup and resets its scale and position under the card's parent.
		m_soulInfo = (GameObject)ResManager.Instance.Load("UI/UI_SoulInfo");
		m_soulInfo.transform.parent = gameObject.transform.parent;
		
		m_soulInfo.transform.localScale = Vector3.one;
		m_soulInfo.transform.localPosition = Vector3.zero;
		
		// 컨텐츠 설정.
		m_soulInfo.GetComponent<SoulInfoControl>().InitSoulInfo(m_soul, false);
	}
	
	public void OnClickFriendSoulCard() {
		GameObject pSoulInfo = FriendInfoControl.GetInstance().SoulInfoPopup;
		
		// A popup is created only when the friend screen holds none. It is stored there, so later
		// clicks do nothing while it exists.
		if(pSoulInfo == null)
		{
			pSoulInfo = (GameObject)ResManager.Instance.Load("UI/UI_SoulInfo");
			pSoulInfo.transform.parent = FriendInfoControl.GetInstance().transform;
			
			pSoulInfo.transform.localScale = Vector3.one;
			pSoulInfo.transform.localPosition = Vector3.zero;
			
			// 컨텐츠 설정.
			pSoulInfo.GetComponent<SoulInfoControl>().InitSoulInfo(m_soul, true);
			
			NGUITools.SetLayer(pSoulInfo, (int)UI_LAYER.SOUL_INFO_UI_LAYER);
			FriendInfoControl.GetInstance().SoulInfoPopup = pSoulInfo;		
		}
		else if(pSoulInfo != null)
		{
		}
	}
}
