using System;
using System.Runtime.InteropServices;

/// <summary>
/// Requests of the lobby: chat, guild, guild war squads, party, lord of master, bot PvP, coupon and
/// GM chat. Pack = 1 as in csNetSend_Connect.cs; CharSet.Unicode makes each ByValTStr char 2 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct csChatClient
{
	public int				chatType;					// CHAT_TYPE
	public int				channelID;

	public long				nAID;
	public long				nCID;

	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public String			message;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csLeave
{
	public uint		Entity;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csLogOut
{
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csNpcInstantPos
{
	public int		clientEntity;
	public int		NpcEntity;
	public VECTOR3	npcPos;
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct csGuildCommon
{
	public long		AID;
	public long		GID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public String	GuildName;
}

/// <summary>
/// Always 29 account slots; unused ones stay 0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csJoinGuildByTransFree
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
	public long[]	AID;
	public long		GID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct csGwCreateSquad
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public String	GildName;
	public int		GuildExpPoint;
	public int		GuildMarkIndex;
	public int		GuildRanking;
	public int		LEVEL;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGwSquadList
{
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPartyCreate
{
	public long		AID;
	public int		mapIndex;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csLOMEnterLoby
{
	public long		AID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csOverlordLobbyHighRanking
{
	public long		AID;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csBotPVPPlayStart
{
	public int		botID;
}

/// <summary>
/// maxDmgs is the JSON text of the highest damage figures of the match.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csBotPVPResult
{
	public long		AID;
	public int		pvpType;
	public int		winResult;
	public int		playTimeSec;
	public short	killCount;
	public short	deathCount;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
	public String	maxDmgs;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csDORVAFENCoupon
{
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
	public string	couponKey;
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct csGmccChat
{
	public long		AID;
	public uint		type;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
	public String	msg;
}
