/*
 * Messages for login, chat, room join, billing, matchmaking, squads, cheats and platform accounts,
 * each laid out for byte-level marshalling. Every struct is sequential with Pack = 1, so fields
 * lie back to back in declared order with no alignment padding. Strings are fixed ByValTStr
 * buffers whose size depends on CharSet: structs marked Unicode store 2 bytes per character, and
 * the others use the ANSI default of 1 byte, so SizeConst 80 is 160 bytes in csLogin but 80 in
 * csBillingCharge. A longer string is cut to SizeConst minus one characters and closed with a
 * null.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct csLogin
{
	/// <summary>
	/// csLogin is 208 bytes: aid 8, userName 20 (10 UTF-16 characters), five ints 20, and uid 160.
	/// </summary>
	public long		aid;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public String	userName;

	public int		ServerGroupID;
	public int		RetryCount;
	public int		PlatformType;           // ePLATFORM_KIND // ePLATFORM_KIND:미리선언할수없어서 int로 선언
	public int		BillingType;
	public int		Version;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
	public String	uid;
};


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct csChatWhispClient
{
	/// <summary>
	/// chatType and channelID take 8 bytes, the two ids 16, message 256 and target 40, for 320
	/// bytes in all.
	/// </summary>
	public int				chatType;					// E_NOTI_CHAT_TYPE
	public int				channelID;

	public long				nAID;
	public long				nCID;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public String			message;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
	public String			target;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csChangeLanguage
{
	public int languagecode;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csChangeChatChannel
{
	public int		channelID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct csJoin
{
	/// <summary>
	/// With CharSet.Unicode, each 10-character name takes 20 bytes, so at most 9 characters of
	/// userName or guildName survive before the null; the struct totals 112 bytes.
	/// </summary>
	public uint		Entity;
	public uint		roomNumber;
	public long		CID;
	public int		code;
	public int		Level;
	public int		hp;
	public int		mp;
	public int		winCount1VS1;
	public uint		rank1VS1;
	public int		guildLevel;
	public int		guildMemberCount;
	public int		guildSkillUsage;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public String	userName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public String guildName;
	public int		buffDefence;
	public int		buffAttack;
	public int		buffExp;
	public int		DevDungeonID;
	public int		serverGroupID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csLoadingStart
{
	public long		AID;
}


[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csMapData
{
	public int			roomnumn;
};


/// <summary>
/// No CharSet is given, so ByValTStr uses the ANSI default: szUID is 80 bytes and szAgentOrderId
/// 4096, for 4362 bytes in all.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csBillingCharge
{
	public ulong		AID;
	public int			billingType;
	public uint			itemID;
	public int			shopType;			//구매타입

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
	public String		szUID;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
	public String		szBillingID;

	public ushort		amount;

	/// <summary>
	/// With Pack = 1, totalVal starts at byte 182, right after the 2-byte amount, at an offset that
	/// is not a multiple of 4.
	/// </summary>
	public uint			totalVal;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
	public String		szIP;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
	public String		szCardType;

	// 영수증 데이터
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4096)]
	public String		szAgentOrderId;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csBillingCoupon
{
	/// <summary>
	/// Three ANSI strings follow the 8-byte AID: 8 + 80 + 64 + 64 = 216 bytes.
	/// </summary>
	public long AID;
	/// <summary>
	/// 회원통합코드
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
	public String snailUid;
	/// <summary>
	/// 상품권번호
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
	public String propCardNo;
	/// <summary>
	/// 상품권인증번호
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
	public String propCardPwd;
};
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csCharacterInfoChangesNotification
{
	/// <summary>
	/// The six longs follow the 4-byte Entity, so they start at offset 4 and the struct is 52
	/// bytes.
	/// </summary>
	public uint Entity;
	public long HoldChar1;
	public long HoldChar2;
	public long HoldChar3;
	public long EquipChar1;
	public long EquipChar2;
	public long EquipChar3;
};

/********************************************************************************
 *	거래 매칭 시스템 - 비동기 ( 접속 - 매칭정보 )                               *
 ********************************************************************************/
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csMatch
{
	public int		Entity;
	public int		Level;
	public int		MatchType;
	public int		PartySubMatchType;
	public int		MapIndex;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csMatchCancel
{
	/// <summary>
	/// 8 + 4 + 4 + 4 = 20 bytes; AID leads here, unlike csMatch, which starts with an int Entity.
	/// </summary>
	public long AID;
	public uint Entity;
	public int MatchType;
	public int SquadID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csMatchFriendPvP
{
	public int		Entity;
	public int		Level;
	public int		MatchType;
	/// <summary>
	/// FriendAID starts at offset 12, after three ints, making the struct 24 bytes.
	/// </summary>
	public long		FriendAID;
	public int		code;
};
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csMatchFriendResponse
{
	public int		FriendResponse;
	public long		FriendAID;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGwRejoin
{
	public long AID;
	public int SquadID;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGwDestroySquad
{
	public int squadID;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csMyRankPvP
{
	public int pvpType;
	public int rankType;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGwKickOut
{
    public int squadID;
    public long AID;
};
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGwMatch
{
	public int squadID;
	public int MatchType;
};
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGwExitSquad
{
	public int squadID;
	public long AID;
}
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGwJoinSquad
{
	public int squadID;
	public stGwMember myInfo;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGmccChatEnter
{
	public long AID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csNetCheat
{
	public long		AID;
	public int		CheatKey;
	public int		CheatValue;

	/// <summary>
	/// A nested enum adds no bytes to the struct; CheatKey is a plain int, so a key must be cast to
	/// int when stored. Values count up from 1, so GUILD_SQUAD_ACCOUNT is 7.
	/// </summary>
	public enum E_NET_CHEAT_KEY
	{
		PC_ATTACK_DAMAGE = 1,
		NPC_ATTACK_DAMAGE,
		PARTY_RESULT_WIN,
		PARTY_RESULT_LOSE,
		GUILD_PLAYER_COUNT,
		PARTY_PLAYER_COUNT,
		GUILD_SQUAD_ACCOUNT,
	};
};
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDORVAFENLogin
{
	/// <summary>
	/// Without CharSet.Unicode, the login strings take 1 byte per character, so the block is 80 +
	/// 512 + 512 + 16 = 1120 bytes.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
	public string AccountID;		// 사용자 ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string AccToken;			// AccToken
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string AuthToken;		// AuthToken
	public int PlatformType;		// 플랫폼 타입 ePLATFORM_KIND
	public int BillingType;			// 과금채널 PlayStore
	public int Version;				// Version
	public int ServerGroupID;		// 서버그룹ID
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDORVAFENBillingCharge
{
	public long AID;				// 엔진서버 사용 AID
	public int PlatformType;		// 플랫폼 타입
	public int BillingType;			// 과금채널 PlayStore
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
	public string BillingID;		// 구입 재화 상품 ID
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
	public string BillingToken;
}


// CS_CHANGE_PLATFORM_TYPE		rqst
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDORVAFENChangePlatformType
{
	/// <summary>
	/// After the 8-byte AID come two platform ints and four 512-byte ANSI token buffers, 2064 bytes
	/// in all.
	/// </summary>
	public long AID;				// 엔진서버 사용 AID
	public int BeforePlatformType;	// 현재 플랫폼 타입
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string BeforeAccToken;		// 현재 AccToken
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string BeforeAuthToken;	// 현재 AuthToken
	public int AfterPlatformType;	// 변경할 플랫폼 타입
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string AfterAccToken;		// 변경할 플랫폼의 AccToken
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
	public string AfterAuthToken;	// 변경할 플랫폼의 AuthToken
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDORVAFENCancelChangePlatformTypeForce
{
	public long AID;				// 엔진서버 사용 AID
	public int platformType;		// 새로운 플랫폼 타입
}

// 탈퇴
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDORVAFENExitPlatform
{
	public long AID;				// 엔진서버 사용 AID
}
