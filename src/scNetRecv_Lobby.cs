/*
 * Byte layouts of the server messages received outside a match. Most are fixed: fields lie in
 * declaration order, so the order and width of each field is the wire format. The variable-length
 * ones implement IPacketizer and read themselves through SimpleBinaryReader, most as a count
 * followed by that many entries, and ToPacketData writes them back in the order they are read. A
 * few carry helpers: GetStringCodeByResult picks a UI string key, scGwMatchInfo answers team
 * questions about player names, and scPvpPlayCount returns per-map counts, with 0 for a map it
 * lacks.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Server messages outside a match (SC_*): login, matching, ranking, chat, guild war squads, party,
/// lord of master, billing. Each is read with CALRERO_Util.BytesToStruct, so StructToBytes writes
/// it; Pack = 1, no padding, CharSet.Unicode strings of 2 bytes a char.
/// </summary>

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scLogin
{
	/// <summary>
	/// 16 bytes: Result, then the entity and the 1vs1 win and loss counts as uints.
	/// </summary>
	public int	Result;
	public uint	Entity;
	public uint	winCount1VS1;
	public uint	loseCount1VS1;

	internal scLogin(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scLogin>(binary);
	}
}

/// <summary>
/// IP takes 16 chars, or 32 bytes. A ByValTStr keeps its last slot for the terminating null, so at
/// most 15 characters arrive, and the struct is 4 + 32 + 4 = 40 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scServerInfo
{
	public int	Result;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
	public string	IP;
	public uint	PORT;

	internal scServerInfo(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scServerInfo>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scServerVersionInfo
{
	internal scServerVersionInfo(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scServerVersionInfo>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMatchWait
{
	/// <summary>
	/// Result is a 2-byte short, so with Pack = 1 the account ids start at byte 2, not 8. AIDs
	/// always has 3 entries, making 26 bytes in all.
	/// </summary>
	public short	Result;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public long[]	AIDs;

	internal scMatchWait(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMatchWait>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMatchCancel
{
	public int	Result;

	internal scMatchCancel(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMatchCancel>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGWMatchWait
{
	public int	Result;

	internal scGWMatchWait(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGWMatchWait>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scMatchStart
{
	/// <summary>
	/// Five 4-byte fields (20 bytes), IP in 32 bytes, then PORT and UDPPort as separate uints (8):
	/// 60 bytes.
	/// </summary>
	public int	Result;
	public uint	RoomNumber;
	public int	playerCount;
	public uint	PartyMapID;
	public int	serverGroupID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
	public string	IP;
	public uint	PORT;
	public uint	UDPPort;

	internal scMatchStart(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMatchStart>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMatchEnd
{
	internal scMatchEnd(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMatchEnd>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scJoin
{
	public int	Result;
	public uint	Entity;
	public uint	PlayerIndex;
	/// <summary>
	/// userName and guildName each hold at most 9 characters, since the tenth slot keeps the null.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	userName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	guildName;
	public int	code;
	public int	Level;
	public int	hp;
	public int	maxHp;
	public int	mp;
	public int	maxMp;
	public int	ultimateItemID;
	public int	guildLevel;
	public int	guildMemberCount;
	public int	guildSkillUsage;
	/// <summary>
	/// The weapon is its own IDGL, ahead of the fixed arrays of 7 parts, 4 active souls and 4
	/// passive souls that SizeConst sets.
	/// </summary>
	public IDGL	weapon;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
	public IDGL[]	parts;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public IDGL[]	activeSouls;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public IDGL[]	passiveSouls;
	public VECTOR3	Pos;
	public VECTOR3	Dir;
	/// <summary>
	/// startTime and remainReadyTime are floats, while remainPlayTime is an int, like scPlayTime's.
	/// </summary>
	public float	startTime;
	public float	remainReadyTime;
	public int	remainPlayTime;
	public int	killCount;
	public int	deathCount;

	internal scJoin(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scJoin>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scJoinMulti
{
	public int	Result;
	public uint	Entity;
	public uint	PlayerIndex;
	/// <summary>
	/// Unlike scJoin, this message carries the 8-byte account id and always 3 stJoinCharacter
	/// entries instead of one character's stats.
	/// </summary>
	public long	AID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	userName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	guildName;
	public int	rank1VS1;
	public int	serverGroupID;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public stJoinCharacter[]	Characters;

	internal scJoinMulti(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scJoinMulti>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMatchResult
{
	/// <summary>
	/// Always 8 entries, fixed by SizeConst.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
	public stMatchResult[]	Results;

	internal scMatchResult(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMatchResult>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMatchResult1vs1
{
	/// <summary>
	/// Rubby and EnemyAID are 8-byte longs and the rest are 4-byte fields, 44 bytes in all.
	/// </summary>
	public int	WinResult;
	public uint	StraightWinCount;
	public uint	StraightLoseCount;
	public int	RankPoint;
	public int	TotalRankPoint;
	public int	BeforeTotalRankPoint;
	public long	Rubby;
	public int	HonorPoint;
	public long	EnemyAID;

	internal scMatchResult1vs1(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMatchResult1vs1>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scRewardPvP
{
	public int	Result;

	internal scRewardPvP(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scRewardPvP>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scRemainTicket
{
	public int	RemainTicket;
	public int	RemainChargeSec;

	internal scRemainTicket(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scRemainTicket>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGoogleFeatured
{
	public int	type;
	public int	count;

	internal scGoogleFeatured(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGoogleFeatured>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scChatClient
{
	/// <summary>
	/// Unlike csChatClient there is no channelID: 4 + 8 + 8 + 256 = 276 bytes.
	/// </summary>
	public int	chatType;
	public long	nAID;
	public long	nCID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string	message;

	internal scChatClient(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scChatClient>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scChangeChatChannel
{
	public int	channelID;

	internal scChangeChatChannel(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scChangeChatChannel>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scGmccChat
{
	/// <summary>
	/// GmName fits 9 characters and msg 127, each keeping its last slot for the null: 20 + 256 =
	/// 276 bytes.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	GmName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public string	msg;

	internal scGmccChat(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGmccChat>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scMyRankPvP
{
	public int	pvpType;
	public int	rankType;
	public int	grade;
	public int	kill;
	public int	death;
	public int	honorpoint;
	public int	rankThisWeak;
	public int	rankLastWeak;

	internal scMyRankPvP(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMyRankPvP>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scWorldPVPRank
{
	/// <summary>
	/// Always 100 entries and nothing else, with no Result or count in front.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
	public stWorldPVPRank[]	Ranks;

	internal scWorldPVPRank(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scWorldPVPRank>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scWorldGuildRank
{
	/// <summary>
	/// A 16-byte header of four ints comes before the 100 fixed entries.
	/// </summary>
	public int	Result;
	public int	pvpType;
	public int	rankType;
	public int	version;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
	public stWorldGuildRank[]	Ranks;

	internal scWorldGuildRank(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scWorldGuildRank>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGuildCommon
{
	public int	Result;

	internal scGuildCommon(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGuildCommon>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwCreateSquad
{
	public int	Result;
	public int	squadID;

	internal scGwCreateSquad(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwCreateSquad>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwDestroySquad
{
	public int	Result;

	internal scGwDestroySquad(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwDestroySquad>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwJoinSquad
{
	public int	Result;
	/// <summary>
	/// members always has 3 entries, after the 8-byte MasterAID.
	/// </summary>
	public long	MasterAID;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public stGwMember[]	members;

	internal scGwJoinSquad(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwJoinSquad>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwAddMember
{
	public stGwMember	newMember;

	internal scGwAddMember(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwAddMember>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwRemoveMember
{
	public long	removeAID;

	internal scGwRemoveMember(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwRemoveMember>(binary);
	}
}

/// <summary>
/// Like scGwRemoveMember and scGwExitSquad, a single 8-byte account id.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwKickOut
{
	public long	AID;

	internal scGwKickOut(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwKickOut>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwExitSquad
{
	public long	AID;

	internal scGwExitSquad(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwExitSquad>(binary);
	}
}

/// <summary>
/// The guild's battle teams: count of them, each its id and its master.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwSquadList
{
	/// <summary>
	/// count says how many of the MAX_COUNT slots are filled. UIGuildWarTeamGridCtrl.InitGrid reads
	/// squadIDs[i] and masters[i] for each i below count, so the two arrays pair up index for index
	/// and count has to stay within 10. SizeConst uses this constant, so changing it changes the
	/// wire size.
	/// </summary>
	public const int MAX_COUNT = 10;

	public int	count;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_COUNT)]
	public int[]	squadIDs;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_COUNT)]
	public stGwMember[]	masters;

	internal scGwSquadList(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwSquadList>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwUseRubby
{
	public int	Result;
	/// <summary>
	/// RubyCnt is unsigned, while scGwBuyChal's remainRubbyCount is signed.
	/// </summary>
	public uint	RubyCnt;

	internal scGwUseRubby(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwUseRubby>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwMatchResultGuildWar3VS3
{
	public int	SquadID;
	public int	GuildID;
	public int	GuildExpPoint;
	public int	TotalGuildExpPoint;
	public int	RankPoint;
	public int	TotalRankPoint;
	/// <summary>
	/// A single byte at the end, so the struct is 6 × 4 + 1 = 25 bytes.
	/// </summary>
	public byte	WinLoseCount;

	internal scGwMatchResultGuildWar3VS3(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwMatchResultGuildWar3VS3>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwRejoin
{
	internal scGwRejoin(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwRejoin>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwRemainChalGold
{
	/// <summary>
	/// scGwRemainChal carries the first two of these fields and scGwRemainGold the last one, in the
	/// same order.
	/// </summary>
	public int	RemainChallengeTicket;
	public int	RemainChargeSec;
	public int	RemainGold;

	internal scGwRemainChalGold(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwRemainChalGold>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwRemainChal
{
	public int	RemainChallengeTicket;
	public int	RemainChargeSec;

	internal scGwRemainChal(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwRemainChal>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwRemainGold
{
	public int	RemainGold;

	internal scGwRemainGold(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwRemainGold>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scGwBuyChal
{
	public int	Result;
	public int	remainRubbyCount;
	public int	RemainChallengeTicket;
	public int	RemainChargeSec;

	internal scGwBuyChal(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scGwBuyChal>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scMatchFriendPvPRequest
{
	/// <summary>
	/// FriendName comes last in 20 bytes: 8 + 4 + 4 + 20 = 36 bytes.
	/// </summary>
	public long	FriendAID;
	public int	code;
	public int	Level;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	FriendName;

	internal scMatchFriendPvPRequest(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scMatchFriendPvPRequest>(binary);
	}
}

/// <summary>
/// The player's friends who can be asked into the party (logged in to the game server), as many as
/// there are.
/// </summary>
public struct scPartyFriendList : IPacketizer
{
	public stPartyFriend[] friends;

	internal scPartyFriendList(byte[] binary)
	{
		SimpleBinaryReader reader = new SimpleBinaryReader(binary);
		// Wire form: a 4-byte count, then count blocks each exactly Marshal.SizeOf(stPartyFriend)
		// long, each turned into a struct on its own. With count 2 and an S-byte struct that is 4
		// + 2S bytes. A negative count makes the array allocation throw.
		int count = reader.ReadInt32();
		int size = Marshal.SizeOf(typeof(stPartyFriend));
		friends = new stPartyFriend[count];
		for (int i = 0; i < count; ++i)
			friends[i] = CALRERO.CALRERO_Util.BytesToStruct<stPartyFriend>(reader.ReadBytes(size));
	}

	public byte[] ToPacketData()
	{
		SimpleBinaryWriter writer = new SimpleBinaryWriter();
		// A null array writes count 0 and no entries, which the constructor reads back as an empty
		// array.
		writer.WriteInt32(friends != null ? friends.Length : 0);
		for (int i = 0; friends != null && i < friends.Length; ++i)
			writer.WriteBytes(CALRERO.CALRERO_Util.StructToBytes(friends[i]));
		return writer.TrimExcess().GetBuffer();
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPartyCreate
{
	public int	Result;
	public long	PartyID;

	internal scPartyCreate(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyCreate>(binary);
	}

	public string GetStringCodeByResult()
	{
		// The same key whatever Result holds.
		return "STRING_MSG_3PVE_PARTY_STARTFAIL";
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPartyDestroy
{
	public int	Result;

	internal scPartyDestroy(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyDestroy>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPartyInvite
{
	public int	result;
	public long	PartyID;
	public int	mapIndex;
	/// <summary>
	/// The stPartyFriend is laid inline after the 16 bytes of result, PartyID and mapIndex.
	/// </summary>
	public stPartyFriend	myInfo;

	internal scPartyInvite(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyInvite>(binary);
	}

	public string GetStringCodeByResult()
	{
		return "STRING_MSG_3PVE_PARTY_CANCLE_001";
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPartyAcceptInvite
{
	public int	Result;
	public int	mapIndex;

	internal scPartyAcceptInvite(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyAcceptInvite>(binary);
	}

	public string GetStringCodeByResult()
	{
		// Two results get their own key: MATCH_TICKET_LOW the ticket message,
		// MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED the daily-limit one. Any other value falls back to the
		// cancel key.
		switch ((E_MATCH_RESULT)Result)
		{
			case E_MATCH_RESULT.MATCH_TICKET_LOW:
				return "STRING_MSG_3PVE_PARTY_FAILNEEDTICKET";
			case E_MATCH_RESULT.MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED:
				return "STRING_MSG_3PVE_PARTY_ACCEPT_INVITEDAILYCNANCE";
			default:
				return "STRING_MSG_3PVE_PARTY_CANCLE_001";
		}
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPartyDenyInvite
{
	public long	InviterAID;

	internal scPartyDenyInvite(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyDenyInvite>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPartyExit
{
	public long	AID;

	internal scPartyExit(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyExit>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPartyStart
{
	public int	Result;

	internal scPartyStart(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyStart>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scPartyResult
{
	public int	Result;
	public int	Exp;
	public int	Gold;
	public int	ClearTime;
	public int	Level;
	/// <summary>
	/// The five ints before this take 20 bytes; the JSON text fits 1023 characters in 2048 bytes.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
	public string	DropBoxJson;

	internal scPartyResult(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyResult>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPartyResultContribute
{
	public uint	totaldamage;
	/// <summary>
	/// Always 3 entries, after the 4-byte total.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
	public stPartyDungeonContribution[]	contributions;

	internal scPartyResultContribute(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPartyResultContribute>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scPvpPlayCntReset
{
	public int	result;
	public int	pvptype;
	public int	mapindex;
	public int	currentresetcount;
	public int	retruby;

	internal scPvpPlayCntReset(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scPvpPlayCntReset>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scLOMEnterLoby
{
	/// <summary>
	/// UI_LOMLoby.InitLoby shows this point, then asks the web server for the opponents.
	/// </summary>
	public int	OverlordPoint;

	internal scLOMEnterLoby(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scLOMEnterLoby>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scOverlordLobbyHighRanking
{
	/// <summary>
	/// UI_LOMLoby.InitTopRanking acts only when sendCnt equals totalCnt: a message with 3 of 5 does
	/// nothing, while one with 5 of 5 requests the list.
	/// </summary>
	public int	totalCnt;
	public int	sendCnt;

	internal scOverlordLobbyHighRanking(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scOverlordLobbyHighRanking>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scRubyPvpCharList
{
	/// <summary>
	/// JsonText fits 2047 characters of text, after the two 4-byte page fields.
	/// </summary>
	public int	Page;
	public int	TotalPageCount;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
	public string	JsonText;

	internal scRubyPvpCharList(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scRubyPvpCharList>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scBillingResult
{
	/// <summary>
	/// Result is a uint here, unlike the int Result of the other messages. data takes the last 1024
	/// bytes, for 20 + 1024 = 1044.
	/// </summary>
	public uint	Result;
	public long	AID;
	public int	ShopItemID;
	public int	billinPlatformType;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string	data;

	internal scBillingResult(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scBillingResult>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct scDORVAFENLogin
{
	/// <summary>
	/// 4 + 8 + 1024 + 128 = 1164 bytes; resultStr fits 511 characters and WebEncryption 63.
	/// </summary>
	public int	Result;
	public long	AID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string	resultStr;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
	public string	WebEncryption;

	internal scDORVAFENLogin(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDORVAFENLogin>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDORVAFENBillingCharge
{
	internal scDORVAFENBillingCharge(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDORVAFENBillingCharge>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDORVAFENChangePlatformType
{
	public int	Result;
	public int	platformType;

	internal scDORVAFENChangePlatformType(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDORVAFENChangePlatformType>(binary);
	}

	/// <summary>
	/// The same account error key whatever Result holds.
	/// </summary>
	public string GetStringCodeByResult()
	{
		return "STRING_MSG_ACCOUNT_ERROR1";
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDORVAFENExitPlatform
{
	public int	Result;

	internal scDORVAFENExitPlatform(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDORVAFENExitPlatform>(binary);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scDORVAFENCoupon
{
	public int	result;

	internal scDORVAFENCoupon(byte[] binary)
	{
		this = CALRERO.CALRERO_Util.BytesToStruct<scDORVAFENCoupon>(binary);
	}
}
/// <summary>
/// The two squads of a guild war match; read and written with SimpleBinaryReader/Writer because the
/// member names are a fixed array of strings.
/// </summary>
public struct scGwMatchInfo : IPacketizer
{
	/// <summary>
	/// Exactly SQUAD_COUNT stSquadInfo records back to back, with no count prefix. ToPacketData
	/// writes them in the same order, so squadInfos must hold both before it is called.
	/// </summary>
	public const int SQUAD_COUNT = 2;

	public stSquadInfo[] squadInfos;

	internal scGwMatchInfo(byte[] bin)
		: this(new SimpleBinaryReader(bin))
	{
	}
	internal scGwMatchInfo(SimpleBinaryReader reader)
	{
		squadInfos = new stSquadInfo[SQUAD_COUNT];
		for (int i = 0; i < SQUAD_COUNT; ++i)
			squadInfos[i] = new stSquadInfo(reader);
	}

	public byte[] ToPacketData()
	{
		SimpleBinaryWriter writer = new SimpleBinaryWriter();
		for (int i = 0; i < SQUAD_COUNT; ++i)
			squadInfos[i].Write(writer);
		return writer.TrimExcess().GetBuffer();
	}

	/// <summary>
	/// Searches squad 0 and then squad 1 with Array.IndexOf, an exact string match, so the first
	/// squad holding the name wins and slot is the name's index there. A name in neither squad
	/// gives -1 for both.
	/// </summary>
	int FindSquad(string userName, out int slot)
	{
		for (int team = 0; team < SQUAD_COUNT; ++team)
		{
			slot = System.Array.IndexOf(squadInfos[team].memberName, userName);
			if (slot >= 0)
				return team;
		}
		slot = -1;
		return -1;
	}

	/// <summary>
	/// The opponent in the other squad's slot of the same index, or an empty string.
	/// </summary>
	public string GetCounterPartName(string myName)
	{
		int slot;
		int team = FindSquad(myName, out slot);
		if (team < 0)
			return string.Empty;

		// 1 - team swaps 0 and 1, and a level of 0 marks an empty slot. If myName sits in squad 0,
		// slot 2, and squad 1's slot 2 has level 0, the result is empty.
		stSquadInfo other = squadInfos[1 - team];
		return other.memberLevel[slot] > 0 ? other.memberName[slot] : string.Empty;
	}

	/// <summary>
	/// The names in myName's squad, myName included; empty when myName plays in neither.
	/// </summary>
	public string[] GetSameTeamNameAll(string myName)
	{
		int slot;
		int team = FindSquad(myName, out slot);
		if (team < 0)
			return new string[0];

		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
		for (int i = 0; i < stSquadInfo.MEMBER_COUNT; ++i)
		{
			// Only slots with a level above 0 are listed, in slot order.
			if (squadInfos[team].memberLevel[i] > 0)
				names.Add(squadInfos[team].memberName[i]);
		}
		return names.ToArray();
	}

	public bool isSameTeam(string nameA, string nameB)
	{
		int slot;
		int teamA = FindSquad(nameA, out slot);
		// An unknown nameA returns false at once, so two names found in neither squad never count
		// as the same team, even though both lookups give -1.
		return teamA >= 0 && teamA == FindSquad(nameB, out slot);
	}
}

/// <summary>
/// The daily play counts of one PvP type, one entry a map; the callers give the entry's index
/// (a party dungeon's is its map index - 1).
/// </summary>
public struct scPvpPlayCount : IPacketizer
{
	public int PvpType;
	public int DataCount;
	public stUserPlayCount[] PlayCountOfMode;

	internal scPvpPlayCount(byte[] bin)
		: this(new SimpleBinaryReader(bin))
	{
	}
	/// <summary>
	/// Two ints, then DataCount stUserPlayCount records read one after another, so after reading
	/// the array length equals DataCount.
	/// </summary>
	internal scPvpPlayCount(SimpleBinaryReader reader)
	{
		PvpType = reader.ReadInt32();
		DataCount = reader.ReadInt32();
		PlayCountOfMode = new stUserPlayCount[DataCount];
		for (int i = 0; i < DataCount; ++i)
			PlayCountOfMode[i] = new stUserPlayCount(reader);
	}

	public byte[] ToPacketData()
	{
		SimpleBinaryWriter writer = new SimpleBinaryWriter();
		writer.WriteInt32(PvpType);
		writer.WriteInt32(DataCount);
		// Writes DataCount records, so for a hand-built value DataCount must not exceed
		// PlayCountOfMode's length.
		for (int i = 0; i < DataCount; ++i)
			PlayCountOfMode[i].Write(writer);
		return writer.TrimExcess().GetBuffer();
	}

	bool HasMap(int index)
	{
		// Guards every getter: a null array or an index outside 0 to Length - 1 returns 0, for
		// example index 3 when DataCount is 3.
		return PlayCountOfMode != null && index >= 0 && index < PlayCountOfMode.Length;
	}

	public int GetCurPlayCount(int index)
	{
		return HasMap(index) ? PlayCountOfMode[index].DailyPlayCount : 0;
	}

	public int GetMaxPlayCount(int index)
	{
		return HasMap(index) ? PlayCountOfMode[index].DailyPlayLimitCount : 0;
	}

	public uint GetResetCount(int index)
	{
		return HasMap(index) ? PlayCountOfMode[index].resetcount : 0;
	}
}

/// <summary>
/// Every member of the party, as many as there are.
/// </summary>
public struct scPartyMemberAll : IPacketizer
{
	public int Result;
	public stPartyFriend[] members;

	internal scPartyMemberAll(byte[] bin)
		: this(new SimpleBinaryReader(bin))
	{
	}
	/// <summary>
	/// Result comes first, then the same count-and-blocks form as scPartyFriendList.
	/// </summary>
	internal scPartyMemberAll(SimpleBinaryReader reader)
	{
		Result = reader.ReadInt32();
		int count = reader.ReadInt32();
		int size = Marshal.SizeOf(typeof(stPartyFriend));
		members = new stPartyFriend[count];
		for (int i = 0; i < count; ++i)
			members[i] = CALRERO.CALRERO_Util.BytesToStruct<stPartyFriend>(reader.ReadBytes(size));
	}

	public byte[] ToPacketData()
	{
		SimpleBinaryWriter writer = new SimpleBinaryWriter();
		writer.WriteInt32(Result);
		writer.WriteInt32(members != null ? members.Length : 0);
		for (int i = 0; members != null && i < members.Length; ++i)
			writer.WriteBytes(CALRERO.CALRERO_Util.StructToBytes(members[i]));
		return writer.TrimExcess().GetBuffer();
	}
}
