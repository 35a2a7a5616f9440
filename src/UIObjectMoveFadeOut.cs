/*
 * Animates a pop-up such as a damage number, then removes it. Three Update-driven phases share one
 * timer t, which grows by deltaTime/CountTIme, so each phase lasts CountTIme seconds: scale-back,
 * a hit move, and a rising fade. PopFade runs scale-back, a Stay pause, then the fade; MoveFade
 * runs the move, then the fade; Start and FadeOut(float...) go straight to the fade. At the end
 * the owner is destroyed or, if a return was requested, reset to its saved transform and handed
 * back to ObjectPoolMgr by Demagetype.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIObjectMoveFadeOut : MonoBehaviour {

	/// <summary>
	/// The object that is actually moved and removed; Start sets it to this GameObject unless
	/// SetOwner set it first.
	/// </summary>
	private GameObject scriptOwner;

	public UIPanel Panel;

	public GameObject MovingObj;
	private bool bOutStart = false;
	private bool bScaleback = false;
	private float CountTIme = 2f;
	
	private string strdirection;
	private float t = 0;

	private bool bMoveStart = false;
	private Vector3 TargetPos;
	
	private Vector3 OriLocalPos;
	private Vector3 OriScale;
	private Transform moveTarget;
	public UILabel DemageLabel;
	public bool NeedReturn = false;
	public int Demagetype;
	private float UpSpeed;

	private Vector3 BackupPos;
	private Vector3 BackupLocalPos;
	private Vector3 BackupScale;
	private float FadeTime;
	private float StayTime;
	private float Scale;

	void Start()
	{
		if (scriptOwner == null)
			scriptOwner = gameObject;
	}

	public void SetOwner(GameObject obj)
	{
		scriptOwner = obj;
	}

	void FadeOut()
	{
		float interpolationRatio = 0.0f;
		// Lerp clamps, so the ratio falls from 1 to 0 as t reaches 1, slowing the per-frame rise
		// to a stop.
		interpolationRatio = Mathf.Lerp(1.0f, 0.0f, t);

		// A zero duration ends the fade on its first frame.
		if (CountTIme == 0.0f)
		{
			interpolationRatio = 0.0f;
		}

		if (strdirection != null)
		{
			if (strdirection.Equals("up"))
			{
				scriptOwner.transform.position = (scriptOwner.transform.position + Vector3.up * interpolationRatio * 0.05f);
			}
			else if (strdirection.Equals("upseed"))
			{
				scriptOwner.transform.position = (scriptOwner.transform.position + Vector3.up * interpolationRatio * UpSpeed);
			}
		}

		if (interpolationRatio == 0.0f)
		{
			interpolationRatio = 0.0f;
			t = 0.0f;
			bOutStart = false;

			if (!NeedReturn)
			{
				scriptOwner.SetActive(false);
				DestroyObject(scriptOwner);
			}
			else
			{
				// Pooled objects have their text cleared and transform restored, so reuse starts
				// from the saved state.
				if(gameObject.GetComponentInChildren<UnityEngine.UI.Text>()!= null)
					gameObject.GetComponentInChildren<UnityEngine.UI.Text>().text = string.Empty;
				scriptOwner.SetActive(false);
				scriptOwner.transform.position = BackupPos;
				scriptOwner.transform.localScale = BackupScale;
				scriptOwner.transform.localPosition = BackupLocalPos;
				ObjectPoolMgr.GetInstance().DemagePoolReturn(Demagetype, scriptOwner);
			}
		}
	}
	
	void MoveHitForce()
	{
		float interpolationRatio = 0.0f;

		// The ratio runs from 0 to 2; the upward term (1 - ratio) turns downward once the ratio
		// passes 1.
		interpolationRatio = Mathf.Lerp(0.0f, 2.0f, t);
		gameObject.transform.position = (gameObject.transform.position + TargetPos * interpolationRatio * 0.06f) + (Vector3.up) * (1f - interpolationRatio) * 0.02f;

		// Hands over to the rising fade, which lasts FadeTime.
		if (interpolationRatio == 2.0f)
		{
			CountTIme = FadeTime;
			t = 0.0f;
			bOutStart = true;
			bMoveStart = false;
			strdirection = "up";
		}
	}

	public void Start(string direction, float time = 2f, bool bReturn = false)
	{
		CountTIme = time;
		strdirection = direction;
		bOutStart = true;
		// Transform backups are taken only when the object will be returned to the pool.
		if (bReturn)
		{
			BackupPos = gameObject.transform.position;
			BackupLocalPos = gameObject.transform.localPosition;
			BackupScale = gameObject.transform.localScale;
			NeedReturn = bReturn;
		}
	}

	public void MoveFade(int type, float time = 2f, bool bReturn = false)
	{
		strdirection = "up";
		CountTIme = time;
		bMoveStart = true;
		FadeTime = 0.3f;
		if (bReturn)
		{
			BackupPos = gameObject.transform.position;
			BackupLocalPos = gameObject.transform.localPosition;
			BackupScale = gameObject.transform.localScale;
			NeedReturn = bReturn;
			Demagetype = type;
		}
	}

	public void FadeOut(float FadeoutTime, int type, bool bReturn)
	{
		CountTIme = FadeoutTime;
		bOutStart = true;
		if (bReturn)
		{
			BackupPos = gameObject.transform.position;
			BackupLocalPos = gameObject.transform.localPosition;
			BackupScale = gameObject.transform.localScale;
			NeedReturn = bReturn;
			Demagetype = type;
		}
	}

	public void MoveFade(float Movetime, float Fadetime)
	{
		CountTIme = Movetime;
		bMoveStart = true;
		FadeTime = Fadetime;
	}

	
	/// <summary>
	/// E.g. PopFade(0.5, 1, 1.5) shows MovingObj at 1.5x, shrinks it back over 0.2 s, holds for 1
	/// s, then rises at up to 0.2 units per frame while fading over 0.5 s.
	/// </summary>
	public void PopFade(float fadetime, float staytime, float scale, int type = 0, bool bReturn = false)
	{
		Scale = scale;
		OriScale = MovingObj.transform.localScale;
		MovingObj.transform.localScale = OriScale * Scale;
		bScaleback = true;
		CountTIme = 0.2f;
		StayTime = staytime;
		strdirection = "upseed";
		FadeTime = fadetime;
		UpSpeed = 0.2f;
		NeedReturn = bReturn;
		Demagetype = type;
		
		BackupPos = gameObject.transform.position;
		BackupLocalPos = gameObject.transform.localPosition;
		BackupScale = gameObject.transform.localScale;
	}

	void ReturnOriScale()
	{
		float interpolationRatio = 0.0f;

		interpolationRatio = Mathf.Lerp(Scale, 1.0f, t);
		MovingObj.transform.localScale = OriScale * interpolationRatio;

		// Reached when t hits 1; the timer is reset before the Stay pause starts the fade.
		if (interpolationRatio == 1.0f)
		{
			bScaleback = false;
			t = 0.0f;
			StartCoroutine(Stay(StayTime));
		}
	}

	private IEnumerator Stay(float fstaytime)
	{
		yield return new WaitForSeconds(fstaytime);

		CountTIme = FadeTime;
		bOutStart = true;
	}

	void Update()
	{
		if (bOutStart)
		{
			t += Time.deltaTime / CountTIme;

			FadeOut();
		}

		if (bMoveStart)
		{
			t += Time.deltaTime / CountTIme;

			MoveHitForce();
		}

		if (bScaleback)
		{
			t += Time.deltaTime / CountTIme;
			ReturnOriScale();
		}
	}
}
