// Stands in for the game's socket game server (not rebuilt): its party dungeons. A master makes a party
// alone, and the party is listed at once, so its master can start it; the invite screen lists the
// player's friends on the web record who are logged in; a member's invite reaches the invited player
// when logged in, whose accept puts it in the party and whose refusal is told to the inviter; a member's
// leaving is told to all (the master's breaks the party up); a random party request (a BATTLE_PARTY
// csMatch) gets a party of the player and a mirror member (GameSocketServer.Match.cs). A started party
// is a room of the dungeon: once its players are ready its boss is spawned, hits take the damage sent
// off its HP, and its fall (or the play time running out) ends the party with each member's damage and
// result, which the web record pays (WebOps.PartyResult).
using System;
using System.Collections.Generic;
using System.Linq;
using CALRERO;

namespace Servers
{
	public partial class GameSocketServer
	{
		// scPartyCreate and scPartyStart results; the dungeon's boss (AI code: the tables name none) and
		// where it stands.
		const int PARTY_OK = 0, PARTY_FAIL = 1, PARTY_NOT_MASTER = 3, PARTY_BOSS_AI = 1002, PARTY_MEMBERS = 3, NPC_ENTITY = 10000;
		static readonly VECTOR3 BossPos = new VECTOR3 { x = 0, y = 0, z = 3 };

		sealed class Party
		{
			public long Id;
			public int MapIndex;
			public readonly List<Client> Members = new List<Client>();
		}

		sealed class Npc
		{
			public uint Entity;
			public int Hp;
		}

		readonly List<Party> parties = new List<Party>();
		long nextParty;
		uint nextNpc = NPC_ENTITY;

		bool HandleParty(Client c, Protocol.ID pid, byte[] body)
		{
			switch (pid)
			{
				case Protocol.ID.CS_PARTY_CREATE:
					csPartyCreate create = Read<csPartyCreate>(body);
					bool free = c.Entity != 0 && c.Party == null && c.Member == null;
					Party party = free ? new Party { Id = ++nextParty, MapIndex = create.mapIndex } : null;
					Send(c, Protocol.ID.SC_PARTY_CREATE, new scPartyCreate { Result = free ? PARTY_OK : PARTY_FAIL, PartyID = free ? party.Id : 0 });
					if (free)
					{
						parties.Add(party);
						party.Members.Add(c);
						c.Party = party;
						SendMembers(party);
					}
					return true;
				case Protocol.ID.CS_PARTY_FRIEND_LIST:
					Send(c, Protocol.ID.SC_PARTY_FRIEND_LIST, new scPartyFriendList { friends = Friends(c).Where(x => LoggedIn(x) != null).Select(Sheet).ToArray() });
					return true;
				case Protocol.ID.CS_PARTY_INVITE: Invite(c, Read<csPartyInvite>(body)); return true;
				case Protocol.ID.CS_PARTY_ACCEPT_INVITE: AcceptInvite(c, Read<csPartyAcceptInvite>(body)); return true;
				case Protocol.ID.CS_PARTY_DENY_INVITE:
					csPartyDenyInvite deny = Read<csPartyDenyInvite>(body);
					Client inviter = LoggedIn(deny.InviterAID);
					if (inviter != null)
						Send(inviter, Protocol.ID.SC_PARTY_DENY_INVITE, new scPartyDenyInvite { InviterAID = deny.InviterAID });
					return true;
				case Protocol.ID.CS_PARTY_EXIT:
				case Protocol.ID.CS_PARTY_DESTROY:
					LeaveParty(c);
					return true;
				case Protocol.ID.CS_PARTY_START:
					StartParty(c);
					return true;
			}
			return false;
		}

		Client LoggedIn(long aid)
		{
			return clients.Find(x => x.Entity != 0 && x.Account != null && x.Account.AID == aid);
		}

		/// <summary>The player's friends on the web record (none without one).</summary>
		List<long> Friends(Client c)
		{
			if (WebOps == null)
				return new List<long>();
			lock (WebOps)
			{
				Web.PlayerRecord p = WebOps.Player(c.Account.AID);
				return p != null ? new List<long>(p.Friends) : new List<long>();
			}
		}

		/// <summary>
		/// A member's invite goes to the invitee, logged in and out of a party and a match, with the
		/// inviter's own sheet; the inviter gets it back, or learns that it failed.
		/// </summary>
		void Invite(Client c, csPartyInvite invite)
		{
			Party party = c.Party;
			Client invitee = LoggedIn(invite.InviteeAID);
			bool sent = party != null && invitee != null && invitee.Party == null && invitee.Member == null;
			scPartyInvite packet = new scPartyInvite { result = sent ? PARTY_OK : PARTY_FAIL, PartyID = sent ? party.Id : 0, mapIndex = sent ? party.MapIndex : 0, myInfo = invite.InvitorInfo };
			Send(c, Protocol.ID.SC_PARTY_INVITE, packet);
			if (sent)
				Send(invitee, Protocol.ID.SC_PARTY_INVITE, packet);
		}

		/// <summary>
		/// An accept puts the player in the party while it has room and the player has tries of its
		/// dungeon left; every member gets the new list.
		/// </summary>
		void AcceptInvite(Client c, csPartyAcceptInvite accept)
		{
			Party party = parties.Find(x => x.Id == accept.PartyID);
			int result = party == null || party.Members.Count >= PARTY_MEMBERS ? PARTY_FAIL : c.Party != null || c.Member != null ? MATCH_ALREADY_JOIN_ROOM
				: !TriesLeft(c, party.MapIndex) ? MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED : PARTY_OK;
			Send(c, Protocol.ID.SC_PARTY_ACCEPT_INVITE, new scPartyAcceptInvite { Result = result, mapIndex = party != null ? party.MapIndex : 0 });
			if (result != PARTY_OK)
				return;
			party.Members.Add(c);
			c.Party = party;
			SendMembers(party);
		}

		void SendMembers(Party party)
		{
			scPartyMemberAll all = new scPartyMemberAll { Result = 0, members = party.Members.Select(x => Sheet(x.Account.AID)).ToArray() };
			foreach (Client x in party.Members)
				Send(x, Protocol.ID.SC_PARTY_MEMBER_ALL, all);
		}

		stPartyFriend Sheet(long aid)
		{
			if (WebOps == null)
				return new stPartyFriend { AID = aid, LEVEL = 1, userName = string.Empty };
			lock (WebOps)
				return WebOps.PartyMember(aid);
		}

		/// <summary>
		/// The master leaving ends the party for all its members; a member leaving is told to it and
		/// to the others (SC_PARTY_EXIT), whose rooms empty its place.
		/// </summary>
		void LeaveParty(Client c)
		{
			Party party = c.Party;
			if (party == null)
				return;
			if (party.Members[0] != c)
			{
				foreach (Client x in party.Members)
					Send(x, Protocol.ID.SC_PARTY_EXIT, new scPartyExit { AID = c.Account.AID });
				c.Party = null;
				party.Members.Remove(c);
				return;
			}
			foreach (Client x in party.Members)
			{
				x.Party = null;
				Send(x, Protocol.ID.SC_PARTY_DESTROY, new scPartyDestroy { Result = PARTY_OK });
			}
			parties.Remove(party);
		}

		/// <summary>
		/// The master starts the party while it has daily tries of the dungeon left: the members go
		/// into a room of the dungeon, wait for the match and load it.
		/// </summary>
		void StartParty(Client c)
		{
			Party party = c.Party;
			int result = party == null || party.Members[0] != c ? PARTY_NOT_MASTER : TriesLeft(c, party.MapIndex) ? PARTY_OK : PARTY_FAIL;
			Send(c, Protocol.ID.SC_PARTY_START, new scPartyStart { Result = result });
			if (result != PARTY_OK)
				return;
			parties.Remove(party);
			Room r = new Room { Number = ++nextRoom, Mode = PLAY_SUB_MODE.BATTLE_PARTY, MapIndex = party.MapIndex };
			rooms.Add(r);
			foreach (Client x in party.Members)
			{
				x.Party = null;
				AddMember(r, x);
				if (x != c)
					Send(x, Protocol.ID.SC_PARTY_START, new scPartyStart { Result = PARTY_OK });
			}
			// The members wait for the match, as a matching would, then it starts.
			foreach (Client x in party.Members)
			{
				Send(x, Protocol.ID.SC_MATCH_WAIT, new scMatchWait { Result = MATCH_SUCCESS_WAIT, AIDs = new long[3] });
				SendMatchStart(x, r);
			}
		}

		bool TriesLeft(Client c, int mapIndex)
		{
			if (WebOps == null)
				return true;
			stUserPlayCount[] counts = PlayCounts(c).PlayCountOfMode;
			return mapIndex >= 1 && mapIndex <= counts.Length && counts[mapIndex - 1].DailyPlayCount < counts[mapIndex - 1].DailyPlayLimitCount;
		}

		scPvpPlayCount PlayCounts(Client c)
		{
			lock (WebOps)
				return WebOps.PartyPlayCounts(c.Account.AID);
		}

		void SendPlayCounts(Client c)
		{
			if (WebOps != null && c.Account != null)
				Send(c, Protocol.ID.SC_PVP_PLAY_COUNT, PlayCounts(c));
		}

		/// <summary>The party's play starts: its boss comes, with the dungeon's boss HP.</summary>
		void SpawnBoss(Room r)
		{
			int hp = 0;
			if (WebOps != null)
			{
				lock (WebOps)
					hp = WebOps.PartyBossHp(r.MapIndex);
			}
			Npc boss = new Npc { Entity = ++nextNpc, Hp = Math.Max(1, hp) };
			r.Npcs.Add(boss);
			ToRoom(r, Frame(Protocol.ID.SC_NPC_SPAWN, new scNpcSpawn { NpcEntity = (int)boss.Entity, aiCode = PARTY_BOSS_AI, NpcHP = boss.Hp, npcPos = BossPos,
				npcRot = new VECTOR4 { x = 0, y = 1, z = 0, w = 0 } }));
		}

		/// <summary>A hit on the room's boss counts as the attacker's damage; its fall clears the dungeon.</summary>
		bool HitNpc(Member m, csHit hit)
		{
			Room r = m.Room;
			Npc npc = r.Npcs.Find(x => x.Entity == hit.targetEntity);
			if (npc == null)
				return false;
			if (r.Ended || npc.Hp == 0)
				return true;
			int damage = Math.Min(npc.Hp, (int)hit.damage);
			npc.Hp -= damage;
			m.Damage += damage;
			ToRoom(r, Frame(Protocol.ID.SC_HIT, new scHit { AttackerEntity = hit.AttackerEntity, targetEntity = hit.targetEntity, attackType = hit.attackType,
				pushDistance = hit.pushDistance, damage = hit.damage, isSuperArmored = hit.isSuperArmored, isCritical = hit.isCritical, targetCurHP = npc.Hp }));
			if (npc.Hp == 0)
			{
				ToRoom(r, Frame(Protocol.ID.SC_DIE, new scDie { Entity = npc.Entity }));
				if (r.Npcs.All(x => x.Hp == 0))
					EndParty(r, true);
			}
			return true;
		}

		/// <summary>
		/// Each member learns the party's damage, its play counts and its result (a clear pays the web
		/// record), then the match ends.
		/// </summary>
		void EndParty(Room r, bool cleared)
		{
			r.Ended = true;
			List<Member> members = r.Members.Where(x => x.Joined && !x.Left).Take(PARTY_MEMBERS).ToList();
			scPartyResultContribute damage = new scPartyResultContribute { totaldamage = (uint)members.Sum(x => x.Damage), contributions = new stPartyDungeonContribution[PARTY_MEMBERS] };
			for (int i = 0; i < members.Count; ++i)
				damage.contributions[i] = new stPartyDungeonContribution { ClassCode = members[i].Character.code, Damage = (uint)members[i].Damage, userName = members[i].Join.userName };
			int seconds = r.PlayFrom.HasValue ? Math.Max(0, (int)(DateTime.UtcNow - r.PlayFrom.Value).TotalSeconds) : 0;
			foreach (Member x in members.Where(y => y.Client != null))
			{
				int exp = 0, gold = 0, level = x.Character.Level;
				string box = "{}";
				if (WebOps != null)
				{
					lock (WebOps)
						box = WebOps.PartyResult(x.AID, x.Join.CID, r.MapIndex, cleared, out exp, out gold, out level);
				}
				Send(x.Client, Protocol.ID.SC_PARTY_RESULT_CONTRIBUTION, damage);
				SendPlayCounts(x.Client);
				Send(x.Client, Protocol.ID.SC_PARTY_RESULT, new scPartyResult { Result = cleared ? 1 : 0, Exp = exp, Gold = gold, ClearTime = seconds, Level = level, DropBoxJson = box });
			}
			ToRoom(r, Frame(Protocol.ID.SC_MATCH_END, new byte[0]));
		}
	}
}
