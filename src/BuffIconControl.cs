/*
 * Shows timed attack and defence buff icons in two slots starting at FixedPosCount, and a recovery
 * icon in slot 4. SetIngameBuf records each buff's start time and length and starts a coroutine.
 * The coroutine places the icon, fades it near the end and then calls IndexRefresh to free its
 * slot. Coroutines stop when the object is disabled, so OnEnable uses the recorded times either to
 * clear expired buffs or to restart the timer for the time that remains.
 */
using UnityEngine;
using System.Collections;

public class BuffIconControl : MonoBehaviour {

    public UISprite[] BuffLIst = new UISprite[5];

	/// <summary>
	/// OnEnable leaves slots below this index alone; timed buffs use this index and the next one.
	/// </summary>
	public int FixedPosCount = 0;

	private float attackupStart;
	private float attackupDestroytime;
	private float defupStart;
	private float defupDestroytime;

	void Start()
	{
		if(GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE)
		{
			bool bcharExp = false;
			bool bHonExp = false;
			SetExpBuster(bcharExp, bHonExp);
		}
	}

	void OnEnable()
	{
		for(int i = FixedPosCount; i < 5; i++)
		{
			BuffLIst[i].gameObject.SetActive(false);
		}

		float temptime;

		// A start time of 0 means no buff is running. Example: an attack buff started at time 10
		// with 8 seconds, and enabled again at time 15, has 5 seconds elapsed and restarts with 3
		// seconds left. Enabled again at time 19, it is cleared instead.
		if(attackupStart != 0)
		{
			temptime = Time.time - attackupStart;
			if(temptime >= attackupDestroytime)
			{
				IndexRefresh("battle_buff_04");
			}
			else
			{
				StartCoroutine(SetIngameAtkDef(0, attackupDestroytime - temptime));
			}
		
		}

		if(defupStart != 0)
		{
			temptime = Time.time - defupStart;
			if(temptime >= defupDestroytime)
			{
				IndexRefresh("battle_buff_05");
			}
			else
			{
				StartCoroutine(SetIngameAtkDef(1, defupDestroytime - temptime));
			}
		}

	}

	public void SetExpBuster(bool bcharExp, bool bHonExp)
	{
	}

	//0 Atk, 1 Def    
    public void SetIngameBuf(int type, float DestroyTime)
    {
		// Type 0 is attack and any other value is defence. The start time and length are kept so
		// OnEnable can resume the buff after a disable.
		if(type == 0)
		{
			attackupStart = Time.time;
			attackupDestroytime = DestroyTime;
		} 
		else
		{
			defupStart = Time.time;
			defupDestroytime = DestroyTime;
		}

		StartCoroutine(SetIngameAtkDef(type, DestroyTime));
    }
	
	IEnumerator SetIngameAtkDef(int type, float DestroyTime)
	{
		//선점유가 없는 경우 자리가 자유로움
		if( !BuffLIst[FixedPosCount].gameObject.activeSelf )
		{
			// The primary slot is free, so this buff takes it.
			BuffLIst[FixedPosCount].gameObject.SetActive(true);
			
			//0 Atk , 1 Def
			if( type == 0 )
				BuffLIst[FixedPosCount].spriteName = "battle_buff_04";
			else 
				BuffLIst[FixedPosCount].spriteName = "battle_buff_05";			
		}
		
		//선점유가 있으면 그자리 먹고
		else
		{
			// The primary slot is busy, so the icon goes into the next slot whatever it currently
			// holds.
			BuffLIst[FixedPosCount + 1].gameObject.SetActive(true);
			
			//0 Atk , 1 Def
			if( type == 0 )
				BuffLIst[FixedPosCount + 1].spriteName = "battle_buff_04";
			else 
				BuffLIst[FixedPosCount + 1].spriteName = "battle_buff_05";
			
		}
		
		//일정시간후 없어지거나, 게임이 끝나야함
		if(DestroyTime >= 2f)
		{
			// For a DestroyTime of 8, this waits 6 seconds, the fade plays, and 2 more seconds
			// pass, so the slot is freed after 8 seconds in total.
			yield return new WaitForSeconds(DestroyTime - 2f);	
		}
		
		//게임이 끝나면 Tween 서든 DeAvtive
		if(type == 0)//Atk버프
		{
			// The fading slot is found by sprite name, because IndexRefresh may have moved this
			// icon into the primary slot.
			if(BuffLIst[FixedPosCount].spriteName.Equals("battle_buff_04"))
			{	
				BuffLIst[FixedPosCount].gameObject.GetComponent<UITweener>().PlayForward();
			}
			else
			{	
				BuffLIst[FixedPosCount + 1].gameObject.GetComponent<UITweener>().PlayForward(); 
			}
		}
		else
		{
			if(BuffLIst[FixedPosCount].spriteName.Equals("battle_buff_05"))
			{
				BuffLIst[FixedPosCount].gameObject.GetComponent<UITweener>().PlayForward(); 
			}
			else
			{
				BuffLIst[FixedPosCount + 1].gameObject.GetComponent<UITweener>().PlayForward(); 
			}
		}
		
		// Shorter buffs skip the first wait and fade at once. For a DestroyTime of 1.5, the slot
		// is freed after 0.5 seconds.
		if(DestroyTime > 2f)
			yield return new WaitForSeconds(2f);
		else
			yield return new WaitForSeconds(2f - DestroyTime);

		if(type == 0)
			IndexRefresh("battle_buff_04");
		else
			IndexRefresh("battle_buff_05");
	}
	
	void IndexRefresh(string sprName)
	{
		// Zeroing the start time marks the buff as gone, so OnEnable will not resume it.
		if(sprName.Equals("battle_buff_04"))
		{
			attackupStart = 0;
			attackupDestroytime = 0;
		}
		else
		{
			defupDestroytime = 0;
			defupStart = 0;
		}

		//현재 지금것이 선점유 임
		if(BuffLIst[FixedPosCount].spriteName.Equals(sprName))
		{	
			//선점유 보다 뒤에 것이 활성화
			if(BuffLIst[FixedPosCount+1].gameObject.activeSelf) 
			{
				// The icon in the secondary slot moves forward into the primary slot. If it was
				// fading, its fade is stopped and started again on the primary slot; otherwise the
				// primary slot's own fade is stopped and its alpha restored.
				BuffLIst[FixedPosCount].spriteName = BuffLIst[FixedPosCount+1].spriteName;
				
				//선점유가 Tween중이 아니었으면 뒤에것을 Tween시켜서 보냄				
				if(BuffLIst[FixedPosCount+1].gameObject.GetComponent<UITweener>().enabled)
				{
					BuffLIst[FixedPosCount+1].gameObject.GetComponent<UITweener>().enabled = false;
					BuffLIst[FixedPosCount+1].alpha = 1;
					BuffLIst[FixedPosCount].gameObject.GetComponent<UITweener>().PlayForward();
				}
				//선점유가 Tween중이므로 앞으로 가져옴
				else
				{
					BuffLIst[FixedPosCount].gameObject.GetComponent<UITweener>().enabled = false;
					BuffLIst[FixedPosCount].alpha = 1;
				}

				BuffLIst[FixedPosCount+1].gameObject.SetActive(false);
				
			}
			else
			{		
				// With nothing behind it, the primary slot is reset to full alpha and hidden.
				BuffLIst[FixedPosCount].gameObject.GetComponent<UITweener>().enabled = false;
				BuffLIst[FixedPosCount].alpha = 1;
				BuffLIst[FixedPosCount].gameObject.SetActive(false);
			}		
		}
		else //뒤에것이다.
		{
			// The buff sits in the secondary slot, so only that slot is reset and hidden.
			BuffLIst[FixedPosCount+1].gameObject.GetComponent<UITweener>().enabled = false;
			BuffLIst[FixedPosCount+1].alpha = 1;
			BuffLIst[FixedPosCount+1].gameObject.SetActive(false);
		}
				
		
	}

    // Recover HP or MP Action
    public void RecoverHPorMp(bool TypeHP)
    {
        // HP and MP recovery share slot 4. The latest call overwrites the sprite and replays the
        // tween.
        if (TypeHP)
        {
            BuffLIst[4].spriteName = "icon_buff_05";
            BuffLIst[4].gameObject.SetActive(true);
        }
        else
        {
            BuffLIst[4].spriteName = "icon_buff_06";
            BuffLIst[4].gameObject.SetActive(true);
        }

        BuffLIst[4].gameObject.GetComponent<UITweener>().PlayForward();
    }
}
