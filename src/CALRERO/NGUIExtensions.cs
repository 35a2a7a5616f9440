using UnityEngine;

namespace CALRERO
{
	public static class NGUIExtensions
	{
		/// <summary>
		/// GameObject에 있는 UILabel 컴포넌트에 text 설정， 없으면 "Label" 자식 오브젝트에 설정 시도하고 그래도 없으면 아무것도 안 함
		/// </summary>
		/// <param name="go"></param>
		/// <param name="text"></param>
		public static void UILabel_Text(this GameObject go, string text)
		{
			// go must not be null. Only a child named exactly "Label" directly under go is tried.
			UILabel target = go.GetComponent<UILabel>();

			if (target == null)
			{
				target = go.GetChildComponent<UILabel>("Label");
			}

			if (target != null)
			{
				target.text = text;
			}
		}

		/// <summary>
		/// UILabel 컴포넌트에 text 설정, null 체크 포함
		/// </summary>
		/// <param name="go"></param>
		/// <param name="text"></param>
		public static void UILabel_Text(this UILabel label, string text)
		{
			// The null check also skips a destroyed label.
			if (label != null)
			{
				label.text = text;
			}
		}

		/// <summary>
		/// 자식 UILabel 컴포넌트에 text 설정 (존재하지 않으면 아무 일도 하지 않음)
		/// </summary>
		/// <param name="go"></param>
		/// <param name="path"></param>
		/// <param name="text"></param>
		public static void UILabel_Text(this GameObject go, string path, string text)
		{
			// An empty path sets the UILabel on go itself.
			UILabel target = go.GetChildComponent<UILabel>(path);

			if (target)
			{
				target.text = text;
			}
		}

		/// <summary>
		/// 자식 UISprite 컴포넌트의 이미지 설정 (존재하지 않으면 아무 일도 하지 않음)
		/// </summary>
		/// <param name="go"></param>
		/// <param name="path"></param>
		/// <param name="spriteName"></param>
		public static void UISprit_Name(this GameObject go, string path, string spriteName)
		{
			UISprite target = go.GetChildComponent<UISprite>(path);

			if (target)
			{
				target.spriteName = spriteName;
			}
		}

		/// <summary>
		/// 현재 활성화 되어있는 UI View의 transform 받아오기
		/// </summary>
		/// <returns></returns>
		public static Transform FindUIRoot()
		{

			// Order sets priority: the first active view in this chain wins. If none is active,
			// any UIRoot in the scene is used, and the result can be null.
			if (NGUITools.GetActive(AnimateUI.GetInstance()))
			{
				return AnimateUI.GetInstance().gameObject.transform;
			}
			else if (NGUITools.GetActive(LobbyControl.GetInstance()))
			{
				return LobbyControl.GetInstance().gameObject.transform;
			}
			else if (NGUITools.GetActive(UINetManager.GetInstance().IngameBattle))
			{
				return UINetManager.GetInstance().IngameBattle.transform;
			}
			else if (NGUITools.GetActive(MissionRootMgr.GetInstance()))
			{
				return MissionRootMgr.GetInstance().gameObject.transform;
			}
			else if (NGUITools.GetActive(NetClient.GetInstance().battle1vs1Control))
			{
				return NetClient.GetInstance().battle1vs1Control.transform;
			}
			else if (NGUITools.GetActive(NetClient.GetInstance().battleFreeHUD))
			{
				return NetClient.GetInstance().battleFreeHUD.transform;
			}
			else if (NGUITools.GetActive(GuildWar_HUD.GetInstance()))
			{
				return GuildWar_HUD.GetInstance().transform;
			}
			else
			{
				UIRoot root = GameObject.FindObjectOfType<UIRoot>();

				return root ? root.transform : null;
			}
		}

		public static float TweenPlayReverse(this GameObject go)
		{
			UITweener tw = go.GetComponent<UITweener>();

			if (tw != null)
			{
				// Returns the tween duration so callers can time what follows. It returns 0 when
				// there is no UITweener.
				tw.PlayReverse();
				tw.Reset();
				return tw.duration;
			}

			return 0f;
		}

		public static float TweenPlayReverse(this GameObject go, string childPath)
		{
			// A missing child path returns 0 without tweening.
			Transform ct = go.transform.Find(childPath);
			return ct ? ct.gameObject.TweenPlayReverse() : 0f;
		}

		/// <summary>
		/// true turns grayscale on for every UISprite under the button, nested ones included.
		/// </summary>
		public static void SetGrayed(this UIButton btn, bool enabled)
		{
			UISprite[] uiSprs = btn.GetComponentsInChildren<UISprite>();

			foreach (var spr in uiSprs)
			{
				spr.GrayScale(enabled);
			}
		}
		
		/// <summary>
		/// A null button is ignored. Disabled sprites show at half alpha and enabled ones at full.
		/// </summary>
		public static void SetEnableWithAlpha(this UIButton btn, bool enabled)
		{
			if(btn!=null)
			{
				btn.SetDisable(!enabled);
				
				UISprite[] uiSprs = btn.GetComponentsInChildren<UISprite>();
				
				foreach (var spr in uiSprs)
				{
					spr.alpha = enabled ? 1.0f : 0.5f;
				}
			}
		}
	}
}
