/*
 * A card in the soul grind list that lets the player pick how many parts of one soul to use, from
 * 0 up to the soul's nSoulParts. Tapping the card adds one and tapping the decrease button removes
 * one. Each change updates the "n/total" label and reports a +1 or -1 delta to
 * SoulGrindControl.AddParts. Holding starts a repeat after Update has counted 0.5 s for the card
 * or 0.3 s for the decrease button. The step then repeats through a coroutine chain at a shrinking
 * interval. The press handlers toggle m_bPressed, so they expect one call on press and one on
 * release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class GrindSoulCardInfo : MonoBehaviour
{
	// 인스펙터에서 셋팅
	public UILabel SoulName;
	public UILabel SoulPartsCnt;
	public UISprite SoulIcon;
	public BoxCollider Collider;
	public GameObject DecreaseBtn;
	
	/// <summary>
	/// Number of parts currently selected, kept between 0 and m_soul.nSoulParts by the guards
	/// below.
	/// </summary>
	private int m_nAddPatrs = 0;

	private bool m_bPressed = false;
	/// <summary>
	/// Set once a hold has started repeating, so Update stops timing and does not trigger a second
	/// time.
	/// </summary>
	private bool m_bPressable = false;

	private Soul m_soul;
	private UIScrollView m_draggablePanel;

	private float m_fDelayTime = 0.0f;
	/// <summary>
	/// Interval before the next repeated step. Both intervals shrink during a hold and return to
	/// these starting values on release.
	/// </summary>
	private float m_fSoulCardPressTime = 0.5f;
	private float m_fDecreasePressTime = 0.3f;

	private bool m_bIncrease = true;

	// 영혼정보 셋팅
	public void InitGrindSoulCard(Soul soul)
	{
		m_soul = soul;
		// Kept so a held increase stops once the list starts dragging.
		m_draggablePanel = SoulGrindControl.GetInstance().DraggablePanel;
		
		string soulName = Data.GetInstance().SOUL_Dic[soul.nSoulID][0];
		SoulName.text = Data.GetString_NAMING(soulName);
		
		//카드영혼 개수 초기화
		StringBuilder strBuild = new StringBuilder();
		strBuild.Append(0).Append("/").Append(soul.nSoulParts);
		SoulPartsCnt.text = strBuild.ToString();
		
		//카드영혼 아이콘 초기화
		strBuild.Remove(0,strBuild.Length);
		strBuild.Append("Atlas/").Append(Data.GetInstance().SOUL_Dic[soul.nSoulID][25]);
		SoulIcon.atlas = ResManager.Instance.LoadAtlas(strBuild.ToString());		
		SoulIcon.spriteName = Data.GetInstance().SOUL_Dic[soul.nSoulID][26];		
		
		DecreaseBtn.SetActive(false);
		// Resets the card's hit box to a fixed size.
		Collider.center = new Vector3(-1,25);
		Collider.size = new Vector3(102,118);
	}	

	public void OnClickDecrease()
	{
		if (m_nAddPatrs == 0)
			return;

		//눌려져 있지 않다면
		if (!m_bPressed)
		{
			// Taps only count when no hold is in progress.
			m_nAddPatrs--;
			StringBuilder strBuild = new StringBuilder();
			strBuild.Append(m_nAddPatrs).Append("/").Append(m_soul.nSoulParts);
			SoulPartsCnt.text = strBuild.ToString();
			SoulGrindControl.GetInstance().AddParts(m_soul.nSoulSeq, -1);
			SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_BUTTONPUSH", gameObject.transform);

			if (m_nAddPatrs == 0)
			{
				DecreaseBtn.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The first call marks the press. The second call, on release, clears the hold timer and state
	/// and stops any repeating decrease.
	/// </summary>
	public void OnPressDecrease()
	{
		//눌림상태로 만들어주기
		if (!m_bPressed)
		{
			m_bPressed = true;
			m_bIncrease = false;
		}
		// 눌려진 상태라면 모든 걸 초기화
		else if (m_bPressed)
		{
			m_fDelayTime = 0.0f;
			m_fDecreasePressTime = 0.3f;
			m_bPressable = false;

			m_bPressed = false;
           
            // At zero the repeat chain has already stopped itself.
            if (m_nAddPatrs == 0)
               return;

			StopCoroutine("DelayOnPressDecrease");
		}

		if (m_nAddPatrs == 0)
		{
			DecreaseBtn.SetActive(false);
		}
	}

	public void OnClickSoulCard()
	{
		if (m_nAddPatrs == m_soul.nSoulParts)
			return;

		//눌려져 있지 않다면
		if (!m_bPressed)
		{
			DecreaseBtn.SetActive(true);
			m_nAddPatrs++;
			StringBuilder strBuild = new StringBuilder();
			strBuild.Append(m_nAddPatrs).Append("/").Append(m_soul.nSoulParts);
			SoulPartsCnt.text = strBuild.ToString();
			SoulGrindControl.GetInstance().AddParts(m_soul.nSoulSeq, 1);
			SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_BUTTONPUSH", gameObject.transform);
		}		
	}

	public void OnPressSoulCard()
	{
		//눌림상태로 만들어주기
		if (!m_bPressed)
		{
			m_bPressed = true;
			m_bIncrease = true;
		}
		// 눌려진 상태라면 모든 걸 초기화
		else if (m_bPressed)
		{
			m_fDelayTime = 0.0f;
			m_fSoulCardPressTime = 0.5f;
			m_bPressable = false;

			m_bPressed = false;

			if (m_nAddPatrs == m_soul.nSoulParts)
				return;

			StopCoroutine("DelayOnPressSoulCard");
		}
	}

	// 카드영혼을 계속해서 누르고 있다면 
	void IncreaseCnt()
	{
		m_bPressable = true;
		// A hold on a full card only marks the hold as started, so Update does not keep retrying.
		if (m_nAddPatrs == m_soul.nSoulParts)
			return;
		DecreaseBtn.SetActive(true);
		m_nAddPatrs++;
		StringBuilder strBuild = new StringBuilder();
		strBuild.Append(m_nAddPatrs).Append("/").Append(m_soul.nSoulParts);
		SoulPartsCnt.text = strBuild.ToString();

		SoulGrindControl.GetInstance().AddParts(m_soul.nSoulSeq, 1);
		// The repeat chain only starts while the count is below the total.
		if (m_nAddPatrs < m_soul.nSoulParts)
			StartCoroutine("DelayOnPressSoulCard", m_fSoulCardPressTime);
	}

	//소멸 영혼 제거를 계속해서 누르고 있다면
	void DecreaseCnt()
	{
		m_bPressable = true;

		m_nAddPatrs--;
		StringBuilder strBuild = new StringBuilder();
		strBuild.Append(m_nAddPatrs).Append("/").Append(m_soul.nSoulParts);
		SoulPartsCnt.text = strBuild.ToString();

		SoulGrindControl.GetInstance().AddParts(m_soul.nSoulSeq, -1);
		if (m_nAddPatrs == 0)
		{
			DecreaseBtn.SetActive(false);
			m_fDelayTime = 0.0f;
			m_fDecreasePressTime = 0.3f;
			m_bPressable = false;

			m_bPressed = false;
			return;
		}
		StartCoroutine("DelayOnPressDecrease", m_fDecreasePressTime);
	}

	//카드영혼의 선택개수를 증가/차수본에 따른 시간차를 주며 증가시킨다.
	IEnumerator DelayOnPressSoulCard(float fTime)
	{
		// 주어진 시간만큼 기다려
		yield return new WaitForSeconds(fTime);

		m_nAddPatrs++;
		StringBuilder strBuild = new StringBuilder();
		strBuild.Append(m_nAddPatrs).Append("/").Append(m_soul.nSoulParts);
		SoulPartsCnt.text = strBuild.ToString();

		SoulGrindControl.GetInstance().AddParts(m_soul.nSoulSeq, 1);

		SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_BUTTONPUSH", gameObject.transform);
		if (m_fSoulCardPressTime > 0.1f)
		{
			m_fSoulCardPressTime -= 0.1f;
		}
		// The next step is scheduled first. StopCoroutine by name then ends every instance with
		// that name, which breaks the chain once dragging starts or the total is reached.
		// Intervals run 0.5, 0.4, 0.3 and 0.2 s, then about 0.1 s.
		StartCoroutine("DelayOnPressSoulCard", m_fSoulCardPressTime);

		if (m_draggablePanel.mDragStarted || m_nAddPatrs == m_soul.nSoulParts)
		{
			StopCoroutine("DelayOnPressSoulCard");
		}
	}

	//카드영혼의 선택개수를 감소/차수본에 따른 시간차를 주며 감소시킨다.
	IEnumerator DelayOnPressDecrease(float fTime)
	{
		// 주어진 시간만큼 기다려
		yield return new WaitForSeconds(fTime);

		m_nAddPatrs--;
		StringBuilder strBuild = new StringBuilder();
		strBuild.Append(m_nAddPatrs).Append("/").Append(m_soul.nSoulParts);
		SoulPartsCnt.text = strBuild.ToString();

		SoulGrindControl.GetInstance().AddParts(m_soul.nSoulSeq, -1);

		SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_BUTTONPUSH", gameObject.transform);
		if (m_fDecreasePressTime > 0.1f)
		{
			m_fDecreasePressTime -= 0.1f;
		}
		StartCoroutine("DelayOnPressDecrease", m_fDecreasePressTime);

		// Reaching zero hides the button, resets the hold as a release would, and ends the chain.
		if (m_nAddPatrs == 0)
		{
			DecreaseBtn.SetActive(false);
			m_fDelayTime = 0.0f;
			m_fDecreasePressTime = 0.3f;
			m_bPressable = false;

			m_bPressed = false;
			StopCoroutine("DelayOnPressDecrease");
		}
	}

	// 누르기 딜레이
	void Update()
	{
		// 영혼 증가시키기
		if (m_bPressed && !m_bPressable)
		{
			m_fDelayTime += Time.deltaTime;

			// The thresholds match the starting intervals: 0.5 s before a held card starts adding,
			// 0.3 s before a held decrease starts removing.
			if (m_fDelayTime > 0.5f && m_bIncrease)
			{
				IncreaseCnt();
			}
			else if (m_fDelayTime > 0.3f  && !m_bIncrease)
			{
				//소멸영혼 감소시키기
				DecreaseCnt();
			}
		}
	}

}
