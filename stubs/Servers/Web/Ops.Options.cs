// Stands in for the game's web API server: the login screen's notices (global_notice) and the coupons
// that the socket game server redeems for the options screen (CS_DORVAFEN_COUPON); both are the
// stand-in's own, and a coupon pays its reward into the account's record once.
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		sealed class Notice
		{
			public int Idx;
			public CALRERO.eGlobalNoticeType Style;
			public CALRERO.eGlobalNoticeTag Tag;
			public string Title, Body;
		}

		static readonly Notice[] Notices =
		{
			new Notice { Idx = 11, Style = CALRERO.eGlobalNoticeType.NEW, Tag = CALRERO.eGlobalNoticeTag.SYSTEM, Title = "Welcome", Body = "Welcome to the local server. Have a good game!" },
			new Notice { Idx = 12, Style = CALRERO.eGlobalNoticeType.HOT, Tag = CALRERO.eGlobalNoticeTag.EVENT, Title = "Coupon gift", Body = "Enter the coupon HELLO-HERO in the options for 100 crystals." },
		};

		/// <summary>The coupon codes the stand-in knows (as the client sends them, without dashes
		/// and spaces) and the item and count each pays.</summary>
		public static readonly Dictionary<string, int[]> Coupons = new Dictionary<string, int[]>
		{
			{ "HELLOHERO", new[] { CashItem, 100 } },
		};

		/// <summary>
		/// The notice list, and the body of the notice asked for by notice_idx (the first when none
		/// is named).
		/// </summary>
		[Op("global_notice", "global_notice")]
		void GlobalNotice(Call c)
		{
			JSONObject list = JSONObject.CreateArray();
			Notice shown = Notices[0];
			foreach (Notice n in Notices)
			{
				list.Put(JSONObject.CreateObject().Put("idx", n.Idx).Put("noticeStyle", (int)n.Style)
					.Put("noticeTag", (int)n.Tag).Put("title", n.Title));
				if (n.Idx == c.Int("notice_idx"))
					shown = n;
			}
			c.Put("noticelist", list);
			c.Put("noticebody", shown.Body);
		}

		/// <summary>
		/// Redeems a coupon for the account: its reward goes into the record, once per account.
		/// </summary>
		public ERRORCODE RedeemCoupon(long aid, string code)
		{
			PlayerRecord p = Player(aid);
			int[] reward;
			if (p == null || !Coupons.TryGetValue(code ?? string.Empty, out reward))
				return ERRORCODE.COUPONCODE_INCORRECT;
			if (p.Coupons.Contains(code))
				return ERRORCODE.COUPONCODE_REWARD_ALREADY;
			p.Coupons.Add(code);
			Grant(p, reward[0], reward[1]);
			return ERRORCODE.SUCCESS;
		}
	}
}
