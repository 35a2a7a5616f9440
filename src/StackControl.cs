/*
 * Manages a stack of UI screens that slide in and out. The most recently created stack is the
 * target of the static helpers. Push wraps each new screen in a copy of AnimateNode, slides the
 * old top to the left and brings the new one in from the right. Pop reverses this, runs the
 * destroyed and activated callbacks and destroys the wrapper after its tween. Callbacks sit at the
 * same index as their screen in itemList. A counter keeps the black background up while screens
 * pushed with it are open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StackControl : MonoBehaviour
{
	/// <summary>
	/// Per-screen callbacks; callbackList holds one entry for each itemList entry, at the same
	/// index.
	/// </summary>
	private class Callbacks
	{
		public StackControl.DestroyCallback destroyed;
		public StackControl.ActionCallback activated;
		public StackControl.ActionCallback deactivated;
		public bool useCustomAnimation;

		public Callbacks()
		{
		}

		public Callbacks(StackControl.DestroyCallback destroyed, StackControl.ActionCallback activated, StackControl.ActionCallback deactivated, bool useCustomAnimation)
		{
			this.destroyed = destroyed;
			this.activated = activated;
			this.deactivated = deactivated;
			this.useCustomAnimation = useCustomAnimation;
		}
	}

	public delegate void DestroyCallback(bool isLastStack);

	public delegate void ActionCallback();

	public delegate void CloseCallback();

	public delegate GameObject CreateChildCallback();

	public delegate void DuplicateCallback(GameObject original);

	public static float animationDuration = 0.4f;

	/// <summary>
	/// Every CreateStack adds a stack here and a stack removes itself when its last screen is
	/// popped; GetInstance returns the newest.
	/// </summary>
	private static List<StackControl> _stacks = new List<StackControl>();

	private bool bChild = false;

	public GameObject AnimateNode;

	public UISprite BlackBG;
	private int blackBGcount = 0;

	private GameObject currentNode = null;
	private List<GameObject> itemList = new List<GameObject>();
	private List<StackControl.Callbacks> callbackList = new List<Callbacks>();

	/// <summary>
	/// Off-screen positions one 1280-unit width to either side of the centre.
	/// </summary>
	private Vector3 rightPosition = new Vector3(1280, 0, 0);
	private Vector3 centerPosition = new Vector3(0, 0, 0);
	private Vector3 leftPosition = new Vector3(-1280, 0, 0);

	public List<GameObject> ChildItemList
	{
		get
		{
			return itemList;
		}
	}
	
	public static StackControl GetInstance()
	{
		if (_stacks.Count > 0)
		{
			return _stacks[_stacks.Count - 1];
		}
		return null;
	}
	
	public static StackControl CreateStack(GameObject parent)
	{
		GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_Stack");
		obj.transform.parent = parent.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;

		// The loaded UI_Stack object must carry a StackControl, which becomes the newest stack.
		_stacks.Add(obj.GetComponent<StackControl>());

		return obj.GetComponent<StackControl>();
	}

	public static void PushAnyway(string name, CreateChildCallback create = null, DuplicateCallback duplicated = null, DestroyCallback destroyed = null, ActionCallback activated = null, ActionCallback deactivated = null, bool blackBG = false, bool bOpen = false, bool useCustomAnimation = false)
	{
		if (GetInstance() != null)
			GetInstance().Push(name, create, duplicated, destroyed, activated, deactivated, blackBG, bOpen, useCustomAnimation);			
	}

	public static bool PopAnyway(GameObject children, bool bClose = false)
	{
		if (GetInstance() != null)
			return GetInstance().Pop(children, bClose);

		return false;
	}

	void OnStart()
	{
	    BlackBG.GetComponent<TweenAlpha>().duration = animationDuration;
	}

	public void Push(string checkName, CreateChildCallback create, DuplicateCallback duplicated, DestroyCallback destroyed = null, ActionCallback activated = null, ActionCallback deactivated = null, bool blackBG = false, bool bOpen = false, bool useCustomAnimation = false)
	{
		GameObject node = null;

		// A screen matches by name or by its "(Clone)" name. If it is the top, second or third
		// from the top, the screens above it are popped and duplicated receives it; nothing new is
		// created. Example: with [A,B,C], pushing B pops C. A deeper match breaks out and a new
		// screen is pushed anyway.
		for (int i = 0; i < itemList.Count; i++)
		{
			if (itemList[i].name.Equals(checkName) || itemList[i].name.Equals(checkName + "(Clone)"))
			{
				if (i == itemList.Count - 3)
				{
					Pop(itemList[itemList.Count - 1], false);
					Pop(itemList[itemList.Count - 1], false);
					if(duplicated != null) duplicated(itemList[itemList.Count-1]);
					return;
				}
				else if (i == itemList.Count - 2)
				{
					Pop(itemList[itemList.Count - 1], false);
					if(duplicated != null) duplicated(itemList[itemList.Count-1]);
					return;
				}
				else if (i == itemList.Count - 1)
				{
					if(duplicated != null) duplicated(itemList[itemList.Count-1]);
					return;
				}
				else
				{
					break;
				}
			}
		}

		if (create != null)
		{	
			node = create();
		}

		// If create is null or returns null, the stack is left unchanged.
		if(node == null)
			return;

		if (itemList.Count > 0)
		{
			// itemList holds the screens; the tweened object is each screen's wrapper parent.
			GameObject oldNode = itemList[itemList.Count - 1].transform.parent.gameObject;

			oldNode.GetComponent<TweenPosition>().from = centerPosition;
			oldNode.GetComponent<TweenPosition>().to = leftPosition;
			oldNode.GetComponent<TweenPosition>().Reset();
			oldNode.GetComponent<TweenPosition>().PlayForward();

			if(callbackList[itemList.Count-1].deactivated != null) callbackList[itemList.Count-1].deactivated();

			// The covered wrapper is hidden once its tween ends, unless it is the top again by
			// then.
			StartCoroutine(DelayedHideCovered(oldNode.GetComponent<TweenPosition>().duration, oldNode));
		}

		GameObject animateObject = Instantiate(AnimateNode);
		animateObject.SetActive(true);

		animateObject.transform.parent = this.gameObject.transform;
		animateObject.transform.localScale = Vector3.one;
		animateObject.transform.localPosition = Vector3.zero;

		node.transform.parent = animateObject.transform;
		node.transform.localScale = Vector3.one;
		node.transform.localPosition = Vector3.zero;

		// With bOpen or custom animation the wrapper appears at the centre with no slide.
		if (!bOpen && !useCustomAnimation)
		{
			animateObject.GetComponent<TweenPosition>().duration = animationDuration;
						
			animateObject.GetComponent<TweenPosition>().from = rightPosition;
			animateObject.GetComponent<TweenPosition>().to = centerPosition;
			animateObject.GetComponent<TweenPosition>().Reset();
			animateObject.GetComponent<TweenPosition>().PlayForward();
		}

		itemList.Add(node);
		callbackList.Add(new Callbacks(destroyed, activated, deactivated, useCustomAnimation));

		// Once the background is on, every later push is counted, even without blackBG. Example:
		// push A with blackBG (count 1), push B without it (2), pop B (1), pop A (0, fade out).
		// Pushing without blackBG while the count is 0 hides it.
		if (blackBG || blackBGcount > 0)
		{
			if(blackBGcount++ == 0) 
			{		
				BlackBG.GetComponent<TweenAlpha>().PlayForward();
				BlackBG.gameObject.SetActive(true);
			}
		}
		else if (!blackBG)
		{
			BlackBG.gameObject.SetActive(false);
		}
	}

	public GameObject CurrentElement
	{
		get
		{
			return currentNode;
		}
	}

	/// <summary>
	/// currentNode is set only while Pop runs a destroyed callback; called from that callback, this
	/// destroys the popped wrapper after delay.
	/// </summary>
	public void DestroyCurrentElement(float delay)
	{
		StartCoroutine(DelayedDestroy(delay, currentNode.transform.parent.gameObject));
	}

	public bool Pop(GameObject children, bool bClose = false)
	{
		if (itemList.Count > 0)
		{
			// The counter drops on every call with a non-empty list, before the popped screen is
			// checked.
			if (blackBGcount > 0)
			{
				if (--blackBGcount == 0)
				{
					BlackBG.GetComponent<TweenAlpha>().PlayReverse();
					StartCoroutine(DelayedHide(BlackBG.GetComponent<TweenAlpha>().duration, BlackBG.gameObject));
				}
		    }
			
			if (itemList[itemList.Count - 1] == children)
			{
				GameObject node = children.transform.parent.gameObject;

				Callbacks cb = callbackList.LastOrDefault();

				// bClose skips the slide-out but still waits for the tween duration before
				// destroying.
				if (!bClose && !cb.useCustomAnimation)
				{
					node.GetComponent<TweenPosition>().from = centerPosition;
					node.GetComponent<TweenPosition>().to = rightPosition;
					node.GetComponent<TweenPosition>().Reset();
					node.GetComponent<TweenPosition>().PlayForward();
				}
				if (!cb.useCustomAnimation)
				{
					StartCoroutine(DelayedDestroy(node.GetComponent<TweenPosition>().duration, node));
				}
				
				itemList.RemoveAt(itemList.Count - 1);

				if (itemList.Count > 0)
				{
					GameObject node2 = itemList[itemList.Count - 1].transform.parent.gameObject;

					if(cb.destroyed != null)
					{
						// currentNode exposes the popped screen to CurrentElement and
						// DestroyCurrentElement during the callback only.
						currentNode = children;
						cb.destroyed(false);
						currentNode = null;
					}
					callbackList.RemoveAt(callbackList.Count - 1);

					Callbacks cb2 = callbackList.LastOrDefault();
					if(cb2.activated != null)
					{
						cb2.activated();
					}

					// The revealed wrapper may have been hidden by DelayedHideCovered, so it is
					// switched on before it slides in from the left.
					node2.SetActive(true);

					if (!cb2.useCustomAnimation)
					{
						node2.GetComponent<TweenPosition>().from = leftPosition;
						node2.GetComponent<TweenPosition>().to = centerPosition;
						node2.GetComponent<TweenPosition>().Reset();
						node2.GetComponent<TweenPosition>().PlayForward();
					}
				}
				else
				{
					if(cb.destroyed != null)
					{
						currentNode = children;
						cb.destroyed(true);
						currentNode = null;
					}

					// The stack leaves the static list; its object is destroyed later by
					// DelayedDestroy once itemList is empty. Its callbacks entry stays in
					// callbackList.
					_stacks.Remove(this);
				}

				return true;
			}
			else if (itemList.Contains(children))
			{
				// Popping a screen that is not on top destroys it and its wrapper at once with no
				// animation, and its callbacks entry is removed with it.
				GameObject wrapper = children.transform.parent.gameObject;
				// The index is taken before removal so the matching callbacks entry is removed.
				int index = itemList.IndexOf(children);
				DestroyImmediate(children);
				DestroyImmediate(wrapper);
				itemList.Remove(children);
				callbackList.RemoveAt(index);

				return true;
			}
		}
		return false;
	}
	
	IEnumerator DelayedDestroy(float delay, GameObject target)
	{
		yield return new WaitForSeconds(delay);

		// After the wrapper goes, an empty stack destroys its own object, then RenewalItem
		// refreshes mission screens.
		DestroyImmediate(target);
		if (itemList.Count <= 0)
			Destroy(this.gameObject);


		RenewalItem();
	}

	public void CheckItemList()
	{
		if (itemList.Count <= 0)
			Destroy(this.gameObject);
	}	

	IEnumerator DelayedHide(float delay, GameObject target)
	{
		yield return new WaitForSeconds(delay);

		if(!bChild)
			target.SetActive(false);
	}

	private IEnumerator DelayedHideCovered(float delay, GameObject target)
	{
		yield return new WaitForSeconds(delay);

		// Skipped when the screen has become the top again in the meantime.
		if (!bChild && target != null && (itemList.Count == 0 || itemList[itemList.Count - 1].transform.parent.gameObject != target))
			target.SetActive(false);
	}

	public void RenewalItem()
	{
		// A PVE task request is sent only when screens remain, mission control exists, a stage is
		// set, the icon type is FUN or BOSS and a mission popup is open.
		if (itemList.Count > 0 && MissionControl.GetInstance() != null && GAME.GetInstance().StageID != 0)
		{
			CALRERO.STAGE_ICON_TYPE nIconType = GAME.GetInstance().missionChecker.IconType;
			MissionPopupControl missionPopup = MissionPopupControl.GetInstance();
			if (nIconType == CALRERO.STAGE_ICON_TYPE.FUN || nIconType == CALRERO.STAGE_ICON_TYPE.BOSS)
			{
				if (missionPopup)
				{
					if (MissionControl.GetInstance().SweepPopup != null)
					{
						MissionControl.GetInstance().SweepPopup.GetComponent<SweepRewardControl>().SetSweepBtn();
					}					
					UINetManager.GetInstance().RequestPveTask(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, GAME.GetInstance().WorldID, GAME.GetInstance().StageID, false);
				}
			}
		}
		// For a dark dungeon stage, the dark dungeon control is reinitialised if present;
		// otherwise the guerrilla info opens.
		if (itemList.Count > 0 && MissionControl.GetInstance() != null && GAME.GetInstance().DarkDungeonID != 0 && GAME.GetInstance().missionChecker.IconType == CALRERO.STAGE_ICON_TYPE.DARK)
		{
			if (DarkDungeonControl.GetInstance() != null)
			{
				DarkDungeonControl.GetInstance().InitDarkDungeon(0);
			}
			else
			{
				AnimateUI.GetInstance().OpenGuerrillaInfo();
			}
		}
	}

	/// <summary>
	/// The top wrapper is hidden after its tween duration without moving; FowardStack switches it
	/// back on and replays the tween forward.
	/// </summary>
	public void ReverseStack()
	{
		if (itemList.Count > 0)
		{
			GameObject node = itemList[itemList.Count - 1].transform.parent.gameObject;
			
			StartCoroutine(DelayedHide(node.GetComponent<TweenPosition>().duration, node));
		}
	}

	public void FowardStack()
	{
		if (itemList.Count > 0)
		{
			GameObject node = itemList[itemList.Count - 1].transform.parent.gameObject;

			node.SetActive(true);
			node.GetComponent<TweenPosition>().PlayForward();
		}
	}
}
