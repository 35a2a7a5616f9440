/*
 * Handles an NGUI press on a draggable item: pressing saves its start position and raises its
 * depths, and releasing checks the hit collider for a DropZone whose code matches, passes ncid to
 * that zone, then snaps the item back to where it started.
 */
using UnityEngine;

public class BasicDropItem : MonoBehaviour
{
	public BoxCollider collider;
	public int DropCode;

	public UIPanel panel;

	public UISprite charspr;
	
	public long ncid;

	public UISprite DragEffec;

	/// <summary>
	/// Vector3.zero means no start position is saved; every release path writes it back and resets
	/// it to zero.
	/// </summary>
	Vector3 Position = Vector3.zero;

	public bool bcanMove = true;

	void OnPress(bool pressed)
	{
		// With bcanMove false the press is ignored entirely, so depths, collider and position stay
		// as they are.
		if (!bcanMove)
		    return;

		if (DragEffec != null)
		{
			DragEffec.enabled = true;
		}
		// The item's own collider is off while held and switched back on at release.
		collider.enabled = !pressed;

		if (Position == Vector3.zero && pressed)
		{
		    Position = gameObject.transform.localPosition;
			SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_POPUP_CLOSE", gameObject.transform);
		}

		if (panel)
		{
			panel.depth = 13;
		}

		if (charspr)
		{
			charspr.depth = 13;
		}

		if (DragEffec)
		{
			DragEffec.depth = 12;
		}

		// In a tutorial the layer and higher depths replace the ones just set; release resets the
		// depths but not the layer.
		if (TutorialManager.GetInstance().m_bIsTutorial)
		{
			NGUITools.SetLayer(gameObject, 17);
			if (panel)
			{
				panel.depth = 62;
			}
			
			if (charspr)
			{
				charspr.depth = 62;
			}
			
			if (DragEffec)
			{
				DragEffec.depth = 61;
			}
		}


	
		if (!pressed)
		{
			if (DragEffec != null)
			{
				DragEffec.enabled = false;
			}

			Collider lastHit = UICamera.lastHit.collider;
			if (lastHit == null || lastHit.GetComponent<DropZone>() == null)
			{
				gameObject.transform.localPosition = Position;
				Position = Vector3.zero;
			}
			else if (lastHit.GetComponent<DropZone>() && lastHit.GetComponent<DropZone>().DropCode == DropCode)
			{
				SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_SOULCARDTOUCH", gameObject.transform);

				// DropCode is matched before DropCode2; code 0 passes ncid to InitSlotInfo, code 3
				// passes it cast to int to InitSlotInfo3, and any other matching code only plays
				// the sound.
				if(DropCode == 0)
				{
					if (TutorialManager.GetInstance().m_bIsTutorial)
					{
						TutorialManager.GetInstance().SetCharacterinfo(ncid, DropCode);
					}

					lastHit.GetComponent<DropZone>().InitSlotInfo(ncid);
				}
				else if(DropCode == 3)
				{
					if (TutorialManager.GetInstance().m_bIsTutorial)
					{
						TutorialManager.GetInstance().SetCharacterinfo(ncid, DropCode);
					}

					lastHit.GetComponent<DropZone>().InitSlotInfo3((int)ncid);
				}
				
				gameObject.transform.localPosition = Position;
				Position = Vector3.zero;
			}
			else if (lastHit.GetComponent<DropZone>() && lastHit.GetComponent<DropZone>().DropCode2 == DropCode)
			{
				SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_SOULCARDTOUCH", gameObject.transform);
				if (TutorialManager.GetInstance().m_bIsTutorial)
				{
					TutorialManager.GetInstance().SetCharacterinfo(ncid, DropCode);
				}

				lastHit.GetComponent<DropZone>().InitSlotInfo2(ncid);
				
				gameObject.transform.localPosition = Position;
				Position = Vector3.zero;
			}
			else
			{
				gameObject.transform.localPosition = Position;
				Position = Vector3.zero;
			}
			if (panel)
			{
				panel.depth = 11;
			}
			
			if (charspr)
			{
				charspr.depth = 3;
			}

			if (DragEffec)
			{
				DragEffec.depth = 12;
			}
		}
	}
}
