/*
 * Runs a three-card reward pick from a server JSON result. InitScenarioReward makes the real item
 * box 1 and two dummy items boxes 2 and 3, shuffles them onto the cards, then a chain of
 * coroutines shows, flips, moves and shuffles the cards before enabling their colliders. A card
 * click reaches SelecteReward, which reveals the real item on the picked card and then turns the
 * other cards to show the dummies. The confirm button finally shows a level-up alarm or the common
 * result screen.
 */
using UnityEngine;
using System.Collections;
using CALRERO;
using System.Collections.Generic;

public class ScenarioRewardControl : MonoBehaviour {
	public ScenatioRewardInfo[] Rewards = new ScenatioRewardInfo[3];
	/// <summary>
	/// Shuffled rewards; entry i is shown on card i until a pick, and bOpen marks the one revealed.
	/// </summary>
	List<Reward> m_stRandReward = new List<Reward>();
	public UILabel 	Title;
	public UILabel	Price;
	public UIButton ConfitmBtn;
	/// <summary>
	/// Extra waits in seconds; AddEnableDelay is the pause after the fade-in, and the flip and
	/// shuffle delays are added to tween durations.
	/// </summary>
	public float 	AddEnableDelay = 3.0f;
	public float	AddBackFlipDelay = 0.7f;
	public float 	AddSuffleDelay = 0.2f;
	public float	NoneSelectFlipDelay = 0.9f;
	public float 	CloseDelay = 0.1f;

	/// <summary>
	/// Set false at init and true only once the shuffle ends and the cards accept clicks.
	/// </summary>
	public bool		bRunCardActive = false;
	/// <summary>
	/// Counts picks; DelayRotate2 uses it to choose which box number to reveal.
	/// </summary>
	int m_nClickCnt = 0;

	JSONObject	m_json;

	public JSONObject ScenarioRewardJSON
	{
		get { return m_json; }
	}

	public void InitScenarioReward(JSONObject json)
	{
		InitString();
		m_json = json;

		List<Reward> m_rewardBox = new List<Reward>();

		JSONObject jsonItem = json["showitem"] ;
		JSONObject jsonDummyItem = json["dummyitem"] ;

		Reward rewardBox = new Reward();
		Reward dummy1 = new Reward();
		Reward dummy2 = new Reward();
		// Box 1 is always the server's shown item and the dummies take 2 and 3; DelayRotate2
		// depends on this numbering.
		rewardBox.InitRewardBox(1, jsonItem.GetInt("itemid") , jsonItem.GetInt("itemea") , jsonItem.GetInt("grade"));
		m_rewardBox.Add(rewardBox);


		GAME.GetInstance().missionChecker.RandomRewardSeq = jsonItem.GetInt("invenseq");

		// Requires at least two entries in dummyitem.
		dummy1.InitRewardBox(2,	jsonDummyItem[0].GetInt("itemid") , jsonDummyItem[0].GetInt("itemea"),	jsonDummyItem[0].GetInt("grade"));
		m_rewardBox.Add(dummy1);
		dummy2.InitRewardBox(3, jsonDummyItem[1].GetInt("itemid") , jsonDummyItem[1].GetInt("itemea"), jsonDummyItem[1].GetInt("grade"));
		m_rewardBox.Add(dummy2);

		System.Random rand = new System.Random();
		int nTempRand = 0;
		

		// Taking a random remaining entry and removing it makes every order equally likely, e.g.
		// draws 2, 0, 0 on boxes [1,2,3] give [3,1,2].
		while (m_rewardBox.Count > 0) {
			nTempRand = rand.Next(0, m_rewardBox.Count);
			m_stRandReward.Add(m_rewardBox[nTempRand]);
			m_rewardBox.RemoveAt(nTempRand);
		}

		for(int i = 0 ; i < Rewards.Length ; ++i) {
			Rewards[i].InitRewardInfo(i, m_stRandReward[i]);
		}
		

		Title.gameObject.SetActive(false);
		ConfitmBtn.gameObject.SetActive(false);
		SoundManager.GetInstance().UISoundPlay("UI_SND_RANDOM_START_1", gameObject.transform);

		bRunCardActive = false;
		// The named chain runs DelayEnable, DelayChange, DelayMove, DelayMove2 and DelayBoxActive,
		// each starting the next; the strings must match the method names exactly.
		StartCoroutine("DelayEnable", 0.5f);
	}

	[System.Reflection.Obfuscation (Exclude = true)]
	IEnumerator DelayEnable( float fTime )
	{
		yield return new WaitForSeconds(fTime);
		for(int i= 0 ; i < Rewards.Length ; ++i)
		{
			Rewards[i].GetComponent<TweenAlpha>().PlayForward();
		}
		StartCoroutine("DelayChange", AddEnableDelay);
	}

	[System.Reflection.Obfuscation (Exclude = true)]
	IEnumerator DelayChange( float fTime )
	{
		yield return new WaitForSeconds(fTime);
		SoundManager.GetInstance().UISoundPlay("UI_SND_RANDOM_START_2", gameObject.transform);

		for(int i= 0 ; i < Rewards.Length ; ++i)
		{
			
			Rewards[i].Info.GetComponent<TweenRotation>().PlayForward();
			Rewards[i].RewardStart.GetComponent<TweenRotation>().PlayForward();
		}
		
		// Card 0's flip duration plus AddBackFlipDelay sets the wait for all cards.
		StartCoroutine("DelayMove", Rewards[0].RewardStart.GetComponent<TweenRotation>().duration + AddBackFlipDelay);
	}

	[System.Reflection.Obfuscation (Exclude = true)]
	IEnumerator DelayMove( float fTime )
	{
		yield return new WaitForSeconds(fTime);
		SoundManager.GetInstance().UISoundPlay("UI_SND_RANDOM_START_3", gameObject.transform);

		for(int i= 0 ; i < Rewards.Length ; ++i)
		{
			Rewards[i].DoSelect.SetActive(true);
			Rewards[i].Info.SetActive(false);
			Rewards[i].RewardStart.SetActive(false);

			Rewards[i].GetComponent<TweenPosition>().PlayForward();
		}

		StartCoroutine("DelayMove2", Rewards[0].GetComponent<TweenPosition>().duration + AddSuffleDelay);
	}
	[System.Reflection.Obfuscation (Exclude = true)]
	IEnumerator DelayMove2( float fTime )
	{
		yield return new WaitForSeconds(fTime);
		SoundManager.GetInstance().UISoundPlay("UI_SND_RANDOM_START_4", gameObject.transform);

		for(int i= 0 ; i < Rewards.Length ; ++i)
		{
			// Doubling makes the return slower than the outward move, and the doubled value is
			// also the wait before the cards become clickable: 0.5 seconds out gives 1 second
			// back.
			Rewards[i].GetComponent<TweenPosition>().duration *= 2.0f;
			Rewards[i].GetComponent<TweenPosition>().PlayReverse();
			Rewards[i].DoSelect.SetActive(true);
		}

		StartCoroutine("DelayBoxActive", Rewards[0].GetComponent<TweenPosition>().duration);
	}
	[System.Reflection.Obfuscation (Exclude = true)]
	IEnumerator DelayBoxActive( float fTime )
	{
		yield return new WaitForSeconds(fTime);
		for(int i= 0 ; i < Rewards.Length ; ++i)
		{
			// Colliders are enabled only here, so clicks during the animation cannot reach the
			// cards.
			Rewards[i].DoSelect.GetComponent<BoxCollider>().enabled = true;
		}
		Title.gameObject.SetActive(true);
		bRunCardActive = true;
	}

	/// <summary>
	/// Disables every card collider first so no second card can be picked while the reveal waits
	/// fTime, the flip duration passed by OnClickReward.
	/// </summary>
	public void SelecteReward(int nIndex, float fTime)
	{
		for(int i = 0 ; i < Rewards.Length ; ++i)
		{
			Rewards[i].DoSelect.GetComponent<BoxCollider>().enabled = false;
		}
		SoundManager.GetInstance().UISoundPlay("UI_SND_RANDOM_END", gameObject.transform);

		StartCoroutine(DelayRotate2(nIndex, fTime));
	}

	IEnumerator DelayRotate2(int nIndex, float fTime)
	{
		yield return new WaitForSeconds(fTime);
		m_nClickCnt++;

		Rewards[nIndex].Info.SetActive(true);
		Rewards[nIndex].After.SetActive(true);
		Rewards[nIndex].DoSelect.SetActive(false);
		Rewards[nIndex].SelectEffect.SetActive(true);

		// The picked card is refilled with the reward whose box number equals the pick count, so
		// the first pick always shows box 1, the real item, whatever was shuffled under that card.
		for(int i = 0 ; i < m_stRandReward.Count ; ++i)
		{
			if(m_stRandReward[i].nBoxIndex == m_nClickCnt)
			{
				Rewards[nIndex].InitRewardInfo(0, m_stRandReward[i]);

				m_stRandReward[i].SetOpen(true);

				if(m_stRandReward[i].nID > 0)
				{				
					char[] strLength = m_stRandReward[i].nID.ToString().ToCharArray();
					int nLength = strLength.Length;
					// Counts only IDs with nine decimal digits starting with 1: 100000123 counts,
					// while 20000012 and 200000123 do not.
					if(nLength == 9 && strLength[0].Equals('1'))
					{
						GAME.GetInstance().missionChecker.GainItemCnt++;
					}
				}
			}
		}
		StartCoroutine("DelayNoneSelectRotate", 1.5f);
	}

	[System.Reflection.Obfuscation (Exclude = true)]
	IEnumerator DelayNoneSelectRotate( float fTime )
	{
		SoundManager.GetInstance().UISoundPlay("UI_SND_RANDOM_START_2", gameObject.transform);
		yield return new WaitForSeconds(fTime);

		// Unopened rewards, in shuffled order, go to the cards still face down; after one pick
		// that is two rewards for two cards, matched by position.
		List<Reward> reward = new List<Reward>();
		for(int i = 0 ; i < m_stRandReward.Count ; ++i) {
			if( ! m_stRandReward[i].bOpen) {
				reward.Add(m_stRandReward[i]);
			}
		}

		int nIndex = 0;

		for(int i = 0 ; i < Rewards.Length ; ++i) {
			if(Rewards[i].DoSelect.activeSelf){
				Rewards[i].Info.SetActive(true);
				Rewards[i].After.SetActive(true);
				Rewards[i].DoSelect.SetActive(false);
				Rewards[i].SlotBG.spriteName = "itemslot02_bg01";
				Rewards[i].SlotBG.width = 163 ;
				Rewards[i].SlotBG.height = 163 ;

				Rewards[i].SlotBG.transform.localPosition = new Vector3(-1,20);
				Rewards[i].Background.spriteName = "reward_bg_x";				
				Rewards[i].LightSet.SetActive(false);
				Rewards[i].InitRewardInfo(0, reward[nIndex]);

				Rewards[i].DoSelect.GetComponent<TweenRotation>().PlayReverse();
				Rewards[i].Info.GetComponent<TweenRotation>().PlayReverse();

				nIndex++;
			}
		}
		ConfitmBtn.gameObject.SetActive(true);
	}

	[System.Reflection.Obfuscation (Exclude = true)]
	IEnumerator DelayClose( float fTime )
	{
		yield return new WaitForSeconds(fTime);

		JSONObject kBeforeInfo = m_json["beforeinfo"];
		int iBeforeLevel = kBeforeInfo.GetInt("beforelevel");

		// A level gain shows the level-up alarm as a child of this object and stops without
		// destroying it, since that would remove the alarm too; otherwise the result screen goes
		// under the mission root and this object is destroyed.
		if(GAME.GetInstance().getSelectedCharacterInfo().nLevel - iBeforeLevel > 0)	{			
			GameObject pkAlarm = (GameObject)ResManager.Instance.Load("UI/UI_LevelUpAlram");
			pkAlarm.transform.parent = this.gameObject.transform;
			pkAlarm.transform.localPosition = Vector3.zero;
			pkAlarm.transform.localScale = Vector3.one;
			pkAlarm.GetComponent<LevelUpArlamInfo>().InitLevelUpAlram(iBeforeLevel, GAME.GetInstance().getSelectedCharacterInfo().nLevel, GAME.GetInstance().getSelectedCharacterInfo().nClassType, false );		
			GAME.GetInstance().m_bLevelUp = true;
			
			if(GAME.GetInstance().playMode == PLAY_MODE.HOME){
				AnimateUI.GetInstance().LevelUpAlram = pkAlarm;
			}
			yield break;
		}else{
			GameObject pkResult = (GameObject)ResManager.Instance.Load("UI/UI_CommonResult");
			pkResult.transform.parent = MissionRootMgr.GetInstance().transform;
			pkResult.transform.localScale = Vector3.one;
			pkResult.transform.localPosition = Vector3.zero;
			pkResult.GetComponent<CommonResult>().InitResultInfo(m_json, false);
		}	

		Object.DestroyObject(this.gameObject);
	}
	public void OnClickConfirm()
	{
		// Disabling the button first stops repeated taps from starting DelayClose more than once.
		ConfitmBtn.isEnabled = false;
		StartCoroutine("DelayClose", 0.0f);
	}

	//앱 실행중단/재게시(홈버튼 음) 후 스킵하면 남은 카드를 선택하는 콜라이더가 남아있어 스킵 후에도 카드뒤집기 조작이 가능하다.강제로 set 해줌.
	public void SetNoneSelectColider()
	{
		ConfitmBtn.isEnabled = false;

		// Only cards still face down need this; revealed cards already have DoSelect inactive.
		for(int i = 0 ; i < Rewards.Length ; ++i) {
			if(Rewards[i].DoSelect.activeSelf){
				Rewards[i].DoSelect.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}


	/// <summary>
	/// Matches on nBoxIndex and, when nothing matches, returns a fresh Reward with zeroed fields,
	/// never null.
	/// </summary>
	private Reward GetRewardByBoxSeq(int nBoxSeq)
	{
		for(int i = 0 ; i < m_stRandReward.Count ; ++i)
		{
			if(m_stRandReward[i].nBoxIndex == nBoxSeq)
			{
				return m_stRandReward[i];
			}
		}
		return new Reward();
	}

	private void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_011");
		ConfitmBtn.title.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
	}
}
