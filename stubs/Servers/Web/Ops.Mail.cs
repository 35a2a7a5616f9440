// Stands in for the game's web API server: the mailbox. Mail carries up to five attachments, which
// opening the mail gives to the account.
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public class MailRecord
	{
		public int Seq;
		public long SenderAid;
		public string SenderName = string.Empty;
		public string Title = string.Empty;
		public string Body = string.Empty;
		public bool Read;
		public bool Taken;
		public readonly List<int[]> Items = new List<int[]>();

		/// <summary>
		/// The list and detail shape: sender, title, read flag and the five attachment slots
		/// (item_id_n, itemea_n, item_grade_n, item_level_n).
		/// </summary>
		public JSONObject ToJson()
		{
			JSONObject json = JSONObject.CreateObject().Put("mailseq", Seq).Put("senderid", SenderAid)
				.Put("sendername", SenderName).Put("title", Title).Put("bodytext", Body)
				.Put("remaintime", 24 * 7).Put("readflag", Read ? "Y" : "N");
			for (int i = 0; i < 5; ++i)
			{
				int[] item = i < Items.Count ? Items[i] : new int[2];
				json.Put("item_id_" + (i + 1), item[0]).Put("itemea_" + (i + 1), item[1])
					.Put("item_grade_" + (i + 1), item[0] != 0 ? 1 : 0).Put("item_level_" + (i + 1), 0);
			}
			return json;
		}
	}

	public partial class WebOps
	{
		public static void SendMail(PlayerRecord to, long fromAid, string fromName, string title, int itemId, int count)
		{
			MailRecord mail = new MailRecord { Seq = to.NextSeq(), SenderAid = fromAid, SenderName = fromName, Title = title };
			if (itemId != 0)
				mail.Items.Add(new[] { itemId, count });
			to.Mails.Add(mail);
		}

		[Op("request_mail", "mail_list")]
		void MailList(Call c)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (MailRecord mail in c.Player.Mails)
			{
				if (!mail.Taken)
					list.Put(mail.ToJson());
			}
			c.Put("mail_list", list);
		}

		[Op("request_mail", "mail_detail")]
		void MailDetail(Call c)
		{
			MailRecord mail = c.Player.Mails.Find(m => m.Seq == c.Int("mailseq") && !m.Taken);
			if (mail == null)
			{
				c.Fail(ERRORCODE.NOEXIST_MAILINFO);
				return;
			}
			mail.Read = true;
			c.Put("mail_detail", mail.ToJson());
		}

		/// <summary>
		/// Takes the mail's attachments; the mail leaves the box.
		/// </summary>
		[Op("request_mail", "mail_open")]
		void MailOpen(Call c)
		{
			PlayerRecord p = c.Player;
			MailRecord mail = p.Mails.Find(m => m.Seq == c.Int("mailseq") && !m.Taken);
			if (mail == null)
			{
				c.Fail(ERRORCODE.NOEXIST_MAILINFO);
				return;
			}
			JSONObject got = JSONObject.CreateArray();
			// The client adds what it gets to what it holds: each item gives the count received.
			foreach (int[] item in mail.Items)
				got.Put(Grant(p, item[0], item[1]).Put("itemea", item[1]));
			mail.Read = mail.Taken = true;
			c.Put("getitem", got);
			c.Put("account", p.AccountJson());
		}
	}
}
