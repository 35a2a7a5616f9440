/*
 * Draws one ability slot of the regrant list from a buff table row: icon, name colored by grade,
 * grade label, selection frame and lock. It reads OriginBuffID and CurSelectedIndex from the
 * parent SoulRegrantListControl and may set CurSelectedIndex. A click hands the slot's index, buff
 * ID and lock to the control stored on SoulMgr.
 */
using UnityEngine;

public class SoulRegrantListInfo : MonoBehaviour {

	public UILabel AbilityName, AbilityGrade, LockTitle;
	public UISprite AbilityIcon, Lock, AbilityIconSlot;
	public GameObject EpicLockObj;

	int m_nIndex;
	bool m_bLock;
	int m_nBuffID;
	CALRERO.SOUL_GRADE m_eGradeType = CALRERO.SOUL_GRADE.MAX;

	public bool SlotLock { get { return m_bLock; } }
	public int BuffID { get { return m_nBuffID; } }
	
	public void InitEpicAbility(int _nBuffID, bool _bLock, bool _bPreView)
	{
		// BUFF_Dic rows give the name key at column 1 and the icon sprite name at column 2; a
		// locked epic slot shows its lock text instead of the icon.
		AbilityName.text = Data.GetString_NAMING(Data.GetInstance().BUFF_Dic[_nBuffID][1]);
		AbilityName.color = new Color(120.0f/255.0f, 0.0f, 230.0f/255.0f);        // 에픽 능력치 텍스트 컬러만 지정

		if(_bLock) {
			EpicLockObj.SetActive(true);
			LockTitle.text = Data.GetString_NAMING("STRING_NAME_GUIDETEXT_LEGENDLOCK");
        }
		else if(!_bLock) {
			EpicLockObj.SetActive(false);
			AbilityIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SkillAbilityIconAtlas");
			AbilityIcon.spriteName = Data.GetInstance().BUFF_Dic[_nBuffID][2];
		}
	}

	public void InitRegrantList(int _nIndex, int nBuffID, int _nSoulGrade, CALRERO.SOUL_GRADE _eGradeType, bool _bLock, bool bPreView)
	{
		m_nBuffID = nBuffID;
		m_eGradeType = _eGradeType;
		m_bLock = _bLock;
		m_nIndex = _nIndex;

		// 능력 아이콘 초기화
		AbilityIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SkillAbilityIconAtlas");
		AbilityIcon.spriteName = Data.GetInstance().BUFF_Dic[m_nBuffID][2];

		// 능력 이름, 타입 초기화
		AbilityName.text = Data.GetString_NAMING(Data.GetInstance().BUFF_Dic[m_nBuffID][1]);
		if(_eGradeType == CALRERO.SOUL_GRADE.MAGIC) {
			AbilityName.color = new Color(0.0f, 200.0f / 255.0f, 0.0f);     // 매직 능력치 텍스트 컬러만 지정
        }
		else if(_eGradeType == CALRERO.SOUL_GRADE.RARE) {
			AbilityName.color = new Color(0.0f, 130.0f / 255.0f, 230.0f / 255.0f);			// 레어 능력치 텍스트 컬러만 지정
		}

		// 능력 등급 초기화
		GAME.GetInstance().SoulMgr.GetSoulGradeCN(ref AbilityGrade, _nSoulGrade);

		// 선택으로 표시 초기화
		if(m_nBuffID == this.GetComponentInParent<SoulRegrantListControl>().OriginBuffID) {
			AbilityIconSlot.spriteName = "soul_change_slot02";

			if(this.GetComponentInParent<SoulRegrantListControl>().CurSelectedIndex == 0) {
				this.GetComponentInParent<SoulRegrantListControl>().CurSelectedIndex = _nIndex + 1;
			}
		}
		else if(m_nBuffID != this.GetComponentInParent<SoulRegrantListControl>().OriginBuffID) {
			AbilityIconSlot.spriteName = "soul_change_slot01";
		}

		if(this.GetComponentInParent<SoulRegrantListControl>().CurSelectedIndex == _nIndex + 1) {
			AbilityIconSlot.spriteName = "soul_change_slot02";
		}
		else if(this.GetComponentInParent<SoulRegrantListControl>().CurSelectedIndex != _nIndex + 1) {
			AbilityIconSlot.spriteName = "soul_change_slot01";
		}

		// 잠금 초기화
		if(_bLock) {
			Lock.enabled = true;
		}
		else if(!_bLock) {
			Lock.enabled = false;
		}
	}

	#region ## UI 이벤트 ##

	void OnClick()
	{
		// Reaches SetAbilityInfo through SoulMgr.m_kSoulRegrant rather than through the parent.
		GAME.GetInstance().SoulMgr.m_kSoulRegrant.GetComponent<SoulRegrantListControl>().SetAbilityInfo(m_nIndex, m_nBuffID, m_bLock);
	}

	#endregion
}
