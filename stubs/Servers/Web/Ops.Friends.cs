// Stands in for the game's web API server: friends among the accounts of this server (list, requests,
// accept, decline, delete, search, key gifts, a friend's details and the time since its last login).
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		// A key gift can go to the same friend once a day; the giver is paid a key for it.
		const int GiftInterval = 24 * 60 * 60;

		JSONObject FriendEntry(PlayerRecord me, PlayerRecord other)
		{
			int sent;
			me.GiftSent.TryGetValue(other.Aid, out sent);
			return JSONObject.CreateObject().Put("friendaid", other.Aid).Put("friendname", other.Name)
				.Put("friendlastconntime", PlayerRecord.Now - other.LastLogin)
				.Put("keysendremaintime", System.Math.Max(0, sent + GiftInterval - PlayerRecord.Now)).Put("lastgiftsend", sent)
				.Put("charinfo", other.CharInfo(other.Character(0)));
		}

		JSONObject FriendList(List<long> aids, PlayerRecord me)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (long aid in aids)
			{
				PlayerRecord other = Player(aid);
				if (other != null)
					list.Put(FriendEntry(me, other));
			}
			return list;
		}

		/// <summary>
		/// Accounts that are neither friends nor asked yet.
		/// </summary>
		JSONObject Recommended(PlayerRecord me)
		{
			List<long> aids = new List<long>();
			foreach (PlayerRecord other in players.Values)
			{
				if (other != me && other.Characters.Count > 0 && !me.Friends.Contains(other.Aid)
					&& !other.FriendRequests.Contains(me.Aid) && !me.FriendRequests.Contains(other.Aid))
					aids.Add(other.Aid);
			}
			return FriendList(aids, me);
		}

		[Op("request_friend", "my_list")]
		void FriendMyList(Call c)
		{
			c.Put("my_list", FriendList(c.Player.Friends, c.Player));
		}

		[Op("request_friend", "friend_request_list")]
		void FriendRequestList(Call c)
		{
			c.Put("recommend_friend_list", Recommended(c.Player));
			c.Put("request_friend_list", FriendList(c.Player.FriendRequests, c.Player));
		}

		[Op("request_friend", "friend_recommand_list_refresh")]
		void FriendRecommend(Call c)
		{
			c.Put("recommend_friend_list", Recommended(c.Player));
		}

		[Op("request_friend", "search_friend")]
		void FriendSearch(Call c)
		{
			foreach (PlayerRecord other in players.Values)
			{
				if (other != c.Player && other.Name == c.Str("friend_name"))
				{
					c.Put("account_simple_info", JSONObject.CreateObject().Put("aid", other.Aid).Put("username", other.Name)
						.Put("friendlastconntime", PlayerRecord.Now - other.LastLogin).Put("charinfo", other.CharInfo(other.Character(0))));
					return;
				}
			}
			c.Fail(ERRORCODE.FRIEND_SEARCH_NO_RESULTS);
		}

		[Op("request_friend", "invite_friend")]
		void FriendInvite(Call c)
		{
			PlayerRecord other = Player(c.Long("friend_aid"));
			if (other == null || other == c.Player)
				c.Fail(ERRORCODE.FRIEND_NO_ACCOUNT);
			else if (c.Player.Friends.Contains(other.Aid))
				c.Fail(ERRORCODE.ALREADY_FRIEND_ACCOUNT);
			else if (other.FriendRequests.Contains(c.Player.Aid))
				c.Fail(ERRORCODE.FRIEND_DUPLICATE_JOINFRIENDLIST);
			else
				other.FriendRequests.Add(c.Player.Aid);
		}

		[Op("request_friend", "accept_friend")]
		void FriendAccept(Call c)
		{
			PlayerRecord other = Player(c.Long("friend_aid"));
			if (other == null || !c.Player.FriendRequests.Remove(other.Aid))
			{
				c.Fail(ERRORCODE.FRIEND_NOTEXIST_ACCEPTFRIEND_INFO);
				return;
			}
			if (!c.Player.Friends.Contains(other.Aid))
				c.Player.Friends.Add(other.Aid);
			if (!other.Friends.Contains(c.Player.Aid))
				other.Friends.Add(c.Player.Aid);
		}

		[Op("request_friend", "decline_friend")]
		void FriendDecline(Call c)
		{
			if (!c.Player.FriendRequests.Remove(c.Long("friend_aid")))
				c.Fail(ERRORCODE.FRIEND_NOTEXIST_REJECTFRIEND_INFO);
		}

		[Op("request_friend", "delete")]
		void FriendDelete(Call c)
		{
			long aid = c.Long("friend_aid");
			if (!c.Player.Friends.Remove(aid))
			{
				c.Fail(ERRORCODE.FRIEND_NO_ACCOUNT);
				return;
			}
			PlayerRecord other = Player(aid);
			if (other != null)
				other.Friends.Remove(c.Player.Aid);
		}

		/// <summary>
		/// Sends a key by mail to each listed friend whose daily gift is due.
		/// </summary>
		[Op("request_friend", "sendgift")]
		void FriendSendGift(Call c)
		{
			PlayerRecord p = c.Player;
			JSONObject list = c.Param["send_list"];
			int sentCount = 0;
			for (int i = 0; list != null && i < list.Count; ++i)
			{
				PlayerRecord other = Player(list.GetLong(i));
				int sent;
				p.GiftSent.TryGetValue(list.GetLong(i), out sent);
				if (other == null || !p.Friends.Contains(other.Aid) || sent + GiftInterval > PlayerRecord.Now)
					continue;
				p.GiftSent[other.Aid] = PlayerRecord.Now;
				SendMail(other, p.Aid, p.Name, "Key gift", KeyItem, 1);
				sentCount++;
			}
			if (sentCount == 0)
			{
				c.Fail(ERRORCODE.FRIEND_SEND_GIFT_TIME_REMAIN);
				return;
			}
			p.Key += sentCount;
			c.Put("send_reward_count", sentCount);
			c.Put("send_remaintime", GiftInterval);
		}

		/// <summary>
		/// Another account's characters, and the one asked for (or its selected one) in detail.
		/// </summary>
		[Op("request_friend", "detail_info")]
		[Op("request_friend_global", "detail_info")]
		void FriendDetail(Call c)
		{
			PlayerRecord other = Player(c.Long("friend_aid"));
			if (other == null)
			{
				c.Fail(ERRORCODE.FRIEND_NO_ACCOUNT);
				return;
			}
			JSONObject simple = JSONObject.CreateArray();
			foreach (CharacterRecord character in other.Characters)
				simple.Put(JSONObject.CreateObject().Put("aid", other.Aid).Put("cid", character.Cid).Put("Class", character.Class).Put("level", character.Level));
			c.Put("character_simple_list", simple);
			CharacterRecord shown = other.Character(c.Long("friend_cid"));
			JSONObject detail = shown != null ? shown.ToJson(other) : other.CharInfo(null);
			c.Put("character_detail", detail.Put("aid", other.Aid).Put("char_name", other.Name));
		}
	}
}
