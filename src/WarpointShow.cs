/*
 * Animates a battle power change. InitData stores the start and end values divided by 10 and the
 * strings for rises and drops, then starts DelayStart. One frame later, DelayStart shows the first
 * rise and drop strings and turns counting on. Update moves t toward 1 over countTIme seconds, and
 * PointCount eases the shown number between the two values. Once the number reaches the end value,
 * the object clears SoulMgr.WPShow and destroys itself half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CALRERO;
using UnityEngine;

public class WarpointShow : MonoBehaviour
{
	public UILabel WarpointTitle;

	public UILabel PointLabel;
	public UILabel UpLabel;
	public UILabel DownLabel;
	float countTIme = 2.0f;
	float t;
	bool bMove = false;
	int startpoint =0;
	int endpoint;
    public int EndPoint
    {
        // This stores the value as given, without the division by 10 that InitData applies.
        set { endpoint = value; }
    }


    List<string> UpString;
	List<string> DownString;

	int upcount = 0;
	int downcount = 0;
	StringBuilder point = new StringBuilder(string.Empty);

    // Use this for initialization
    void Start()
    {
	}


	public void InitData(int frompoint, int topoint, List<string> Upvaluestring, List<string> downvaluestring)
	{
		 WarpointTitle.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_BATTLE_POWER");
		 // 표기 정보가 만단위이기에 10을 나눔.
		startpoint = frompoint / 10;
		PointLabel.text = startpoint.ToString();
	    endpoint = topoint / 10;
		UpString = Upvaluestring;
        DownString = downvaluestring;

		if (UpString != null && UpString.Count > 0)
		{
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_CARDSTART", gameObject.transform);
		}

		StartCoroutine("DelayStart");
	}

	void PointCount()
	{
		int tempnum = 0;
			// Mathf.Lerp clamps t to the range 0 to 1. With values 100 to 200 and t 0.5, this
			// shows 150, and at t 1 it gives exactly the end value.
			tempnum = (int)Mathf.Lerp(startpoint, endpoint, t);
		point.Remove(0, point.Length);
		point.Append(tempnum);
		PointLabel.text = point.ToString();
		// Counting stops here at the latest when t reaches 1, which is about 2 seconds after it
		// starts.
		if (tempnum == endpoint)
		{
			bMove = false;
			StartCoroutine("DelayDestroy");
		}
	}

	IEnumerator DelayStart()
	{
		yield return new WaitForEndOfFrame();
		UpMoveStart();
		DownMoveStart();
		bMove = true;
	}

	IEnumerator DelayDestroy()
	{
		yield return new WaitForSeconds(0.5f);
		GAME.GetInstance().SoulMgr.WPShow = null;
		Destroy(gameObject);
	}

	void UpMoveStart()
	{
		if (UpString == null)
		{
			return;
		}
		// When the counter reaches the list length, no further strings are shown.
		if ( UpString.Count == upcount)
		{
			return;
		}
		UpLabel.text = UpString[upcount];
		upcount++;
		UpAlpha.PlayForward();
		UpPos.PlayForward();
	}

	void DownMoveStart()
	{
		if (DownString == null)
		{
			return;
		}
		if ( DownString.Count == downcount)
		{
			return;
		}
		DownLabel.text = DownString[downcount];
		downcount++;
		DownAlpha.PlayForward();
		DownPos.PlayForward();
	}

	/// <summary>
	/// Each call clears the label, resets both tweens and shows the next rise string, so the
	/// strings play in turn.
	/// </summary>
	public void UpMonveEnd()
	{
		UpLabel.text = string.Empty;
		UpLabel.alpha = 255;
		UpAlpha.Reset();
		UpPos.Reset();
		UpMoveStart();
	}

	public void DownMoveEnd()
	{
		DownLabel.text = string.Empty;
		DownLabel.alpha = 255;
		DownAlpha.Reset();
		DownPos.Reset();
		DownMoveStart();
	}

	public TweenAlpha UpAlpha;
	public TweenAlpha DownAlpha;

	public TweenPosition UpPos;
	public TweenPosition DownPos;

    // Update is called once per frame
	void Update()
	{
		if (bMove)
		{
			t += Time.deltaTime / countTIme;
			PointCount();
		}
	}
}
