/*
 * Builds and swaps the strip of point displays and buttons that sits under this object, tracking
 * one strip at a time. Each Set method first calls DestroyMenu, except when SetCommonShopPoint
 * finds its strip already shown. DestroyMenu slides the old strip back and destroys it at the end
 * of the frame. The method then loads a named prefab, parents it here and configures its PointData
 * with a rule type. It then tweens the strip from half the screen width to a left offset based on
 * its BoxCollider width. The two fields are shared state, read by the toggle, key and query
 * methods.
 */
using UnityEngine;
using System.Collections;

public class UpperBtnControl : MonoBehaviour {

	/// <summary>
	/// Object whose TweenPosition slides the strip: either this object or its parent, depending on
	/// the Set method. DestroyMenu reads it to play the slide backward, so it must still match the
	/// strip in m_upperMenu when DestroyMenu runs.
	/// </summary>
	private GameObject			m_parent;
	/// <summary>
	/// Strip shown under this object, or null when none. The Set methods replace it, and AllActive,
	/// AllDeactive, SetKeyTimer and bIsMenu act on it.
	/// </summary>
	private GameObject			m_upperMenu;

	public void SetCommonShopPoint(CALRERO.SHOP_TYPE eType)
	{
		// When the shown strip is already the common shop one, it is only refreshed for the new
		// shop type. There is no reload and no tween replay, and m_parent is left as it was.
		if(m_upperMenu != null && m_upperMenu.name.Equals("UI_CommonShopPoint(Clone)"))
		{
			m_upperMenu.GetComponent<PointData>().PointSetup(CALRERO.COMMON_RULE_TYPE.DEFAULT);
			m_upperMenu.GetComponent<PointData>().InitCommonShopPoint(eType);
			return;
		}

		// Tear down first, while m_parent still refers to the old strip's tweener. Assigning
		// m_parent before this would reverse the wrong tween.
		DestroyMenu ();
		// These methods slide via the first TweenPosition found anywhere under the parent, which
		// can be on this object or on a sibling.
		m_parent = gameObject.transform.parent.gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_CommonShopPoint");
		m_upperMenu.transform.parent = gameObject.transform;
		// Resetting scale and position after reparenting keeps the prefab at unit size and centred
		// on this object whatever this object's own transform is.
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.DEFAULT);
		m_upperMenu.GetComponent<PointData>().InitCommonShopPoint(eType);
		// Slide target: a collider 400 wide gives fWidth 330, so the strip moves from x =
		// Screen.width/2 (640 on a 1280-wide screen) to x = -330, at a fixed y of -32. Each method
		// uses its own offset.
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x - 70;
		m_parent.GetComponentInChildren<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().PlayForward ();
	}

	public void SetBlackMarketPoint()
	{
		DestroyMenu ();
		m_parent = gameObject.transform.parent.gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_SoulDustPoint");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.DEFAULT);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x - 70;
		m_parent.GetComponentInChildren<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().PlayForward ();
	}
	
	public void SetKeyPointBtn()
	{
		DestroyMenu ();
		m_parent = gameObject.transform.parent.gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_KeyChargeBtn");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.DEFAULT);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x - 70;
		m_parent.GetComponentInChildren<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().PlayForward ();
	}
	
	public void SetTicketPointBtn()
	{
		DestroyMenu ();
		m_parent = gameObject.transform.parent.gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_TicketChargeBtn");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.DEFAULT);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x - 70;
		m_parent.GetComponentInChildren<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().PlayForward ();
	}
	
	public void SetGvgPointBtn()
	{
		DestroyMenu ();
		m_parent = gameObject.transform.parent.gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_GvgChargeBtn");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.GUILD_WAR);
		// No offset here, so the tween ends at exactly minus the collider width, for example x =
		// -400 for a 400-wide collider.
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x;
		m_parent.GetComponentInChildren<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().PlayForward ();
	}

	/// <summary>
	/// Returns the new strip so the caller can work with it directly; the same object stays in
	/// m_upperMenu for later calls.
	/// </summary>
	public GameObject SetUsedPointBtns()
	{
		DestroyMenu ();
		// From here on, some methods tween this object itself, so they need a TweenPosition
		// directly on this object rather than anywhere under the parent.
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_UsePoint");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;

		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.DEFAULT);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x - 78;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();

		return m_upperMenu;
	}

	public GameObject SetInvenPointBtns()
	{
		DestroyMenu ();
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_InvenUsePoint");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;

		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.INVENTORY);
		// Adding 50 pushes the end point past the collider width: a 300-wide collider ends the
		// slide at x = -350.
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x + 50;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();

		return m_upperMenu;
	}

	public void Set1vs1PointBtns()
	{
		DestroyMenu ();
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_1vs1Point");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;

		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.ONE_ON_ONE);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();
	}
	
	public void SetFreePointBtns()
	{
		DestroyMenu ();
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_FreePoint");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.FREE_BATTLE);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();
	}
	
	public void SetPartyPointBtns()
	{
		DestroyMenu ();
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_PartyPoint");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.PARTY_DUNGEON);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();
	}

	public void SetAllUpperMenu()
	{
		DestroyMenu ();
		m_parent = gameObject.transform.parent.gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_AllUpperMenu");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;

		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.DEFAULT);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x - 77;
		m_parent.GetComponentInChildren<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().PlayForward ();

		// A pending request is consumed here. The flag is cleared before OpenEvaluate, so one
		// request opens the evaluation once, on the next SetAllUpperMenu call.
		if(GAME.GetInstance().m_needToOpenEvaluate)
		{ 
			GAME.GetInstance().getSelectedCharacterInfo().bEvaluate = true;
			GAME.GetInstance().m_needToOpenEvaluate = false;
			AnimateUI.GetInstance().OpenEvaluate();
		}
	}
	
	public void SetGRKMenu()
	{
		DestroyMenu ();
		m_parent = gameObject.transform.parent.gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_GRKMenu");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.DEFAULT);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x - 90;
		m_parent.GetComponentInChildren<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponentInChildren<TweenPosition> ().PlayForward ();
	}
	
	public void SetContributionPointGroup()
	{
		DestroyMenu ();
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_GuildPointGroup");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;
		
		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.DEFAULT);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x - 75;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();
	}

	public void SetExpeditionPointBtns()
	{
		DestroyMenu ();
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_ExpeditionPointGroup");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;

		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.EXPEDITION);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();
	}

	public void SetLOMPointBtns()
	{
		DestroyMenu ();
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_LOMPointGroup");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;

		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.BATTLE_RANKING);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();
	}

	public void SetCashPointBtns()
	{
		DestroyMenu ();
		m_parent = gameObject;
		m_upperMenu = (GameObject)ResManager.Instance.Load ("UI/UI_CashChargeBtn");
		m_upperMenu.transform.parent = gameObject.transform;
		m_upperMenu.transform.localScale = Vector3.one;
		m_upperMenu.transform.localPosition = Vector3.zero;

		m_upperMenu.GetComponent<PointData>().PointSetup (CALRERO.COMMON_RULE_TYPE.GLADIATOR);
		float fWidth = m_upperMenu.GetComponent<BoxCollider>().size.x;
		m_parent.GetComponent<TweenPosition> ().from = new Vector3(Screen.width/2, -32);
		m_parent.GetComponent<TweenPosition> ().to = new Vector3(-fWidth, -32);
		m_parent.GetComponent<TweenPosition> ().PlayForward ();
	}		
	
	/// <summary>
	/// Needs a prior Set call, since m_parent is read at once. The BoxCollider of m_parent follows
	/// bTog when m_parent carries a UIButton itself. Otherwise no collider is changed.
	/// </summary>
	public void SetCollider(bool bTog)
	{
		if(m_parent.GetComponentInChildren<UIButton>() == null)
		{
			int iBtnChildCount = m_parent.transform.childCount;
			for(int i = 0; i < iBtnChildCount; ++i)
			{
			}
		}
		else if(m_parent.GetComponent<UIButton>() != null)
		{
			m_parent.GetComponent<BoxCollider>().enabled = bTog;	
		}
	}
	
	public void AllDeactive()
	{
		// GetComponentsInChildren includes the strip's own root collider, so every collider in the
		// strip stops taking input. A strip must be present.
		BoxCollider[] btnArr = m_upperMenu.GetComponentsInChildren<BoxCollider>();
		for(int i = 0; i < btnArr.Length; ++i)
		{
			btnArr[i].enabled = false;
		}
		
	}
	
	public void AllActive()
	{
		BoxCollider[] btnArr = m_upperMenu.GetComponentsInChildren<BoxCollider>();
		for(int i = 0; i < btnArr.Length; ++i)
		{
			btnArr[i].enabled = true;
		}
	
		// After everything is enabled, the collider on this object's first child is turned off
		// again. If the strip is that child, its root collider stays off while the inner ones stay
		// on.
		gameObject.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;		
	}
	
	
	/// <summary>
	/// Does nothing when no strip is shown. Otherwise it reverses the slide and schedules
	/// destruction. The field is cleared at once, so a following Set call can assign the new strip
	/// in the same frame.
	/// </summary>
	public void DestroyMenu()
	{
		if(m_upperMenu != null)
		{
			m_parent.GetComponentInChildren<TweenPosition>().PlayReverse();
			// The strip is passed as an argument so the coroutine still holds it after the field
			// is nulled on the next line.
			StartCoroutine(DelayDestroy(m_upperMenu));
			m_upperMenu = null;
		}
	}
	
	IEnumerator DelayDestroy(GameObject menu)
	{
		yield return new WaitForEndOfFrame();
		// Waiting for end of frame lets the current frame finish with the old menu before it is
		// removed; the field no longer refers to the old menu by then, so only the captured argument
		// is destroyed.
		DestroyImmediate(menu);
	}

	/// <summary>
	/// Picks the object of the last UIAnchor under this object whose side matches; with no match it
	/// returns m_parent unchanged. It writes m_parent as a side effect, which changes the tween
	/// that DestroyMenu reverses.
	/// </summary>
	GameObject GetBtnParent(UIAnchor.Side eSide)
	{
		UIAnchor[] anchrorArr = gameObject.GetComponentsInChildren<UIAnchor>();
		foreach( UIAnchor anchor in anchrorArr)
		{
			if(anchor.side == eSide)
			{
				m_parent = anchor.gameObject;
			}
		}
		return m_parent;
	}

	/// <summary>
	/// Forwards iType and bValue to the current strip's PointData; with no strip the call is
	/// ignored.
	/// </summary>
	public void SetKeyTimer(int iType, bool bValue = false)
	{
		if(m_upperMenu != null)
		{
			m_upperMenu.GetComponent<PointData>().SetKeyValue(iType, bValue);
		}
	}

	public bool bIsMenu(){
		// True while a strip is shown. DestroyMenu clears the field at once, so right after it
		// this reads false until a new strip is set.
		return m_upperMenu == null ? false : true;
	}
}
