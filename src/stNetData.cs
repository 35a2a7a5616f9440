/*
 * Defines fixed-layout records carried in socket packets. The attributed structs are laid out by
 * the runtime marshaller, which keeps declaration order with no padding. stUserPlayCount and
 * stSquadInfo are also read and written field by field through SimpleBinaryReader and
 * SimpleBinaryWriter, so their constructor and Write must visit the same fields in the same order
 * and widths, or every later field of the packet shifts. Reordering or retyping any field changes
 * the wire layout.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Records carried inside the socket packets. Pack = 1 as in the packets themselves; CharSet.Unicode
/// makes each ByValTStr char 2 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct stGwMember
{
	/// <summary>
	/// Packed, this record is 48 bytes: 8 + 8 + 4 + 4 + 4 for the numbers, then 20 for the name.
	/// </summary>
	public long		GID;
	public long		AID;
	public int		CLASS;
	public int		LEVEL;
	public int		GuildExpPoint;
	/// <summary>
	/// The marshaller's ByValTStr size counts the terminating null, so a name keeps at most 9
	/// characters in its 20 bytes and longer names are cut.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	userName;
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct stMatchResult
{
	/// <summary>
	/// Also 48 bytes packed: two 4-byte fields, the 20-byte name, then five 4-byte counters.
	/// </summary>
	public uint		Entity;
	public int		ClassCode;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	UserName;
	public uint		KillCount;
	public uint		DeathCount;
	public uint		GamePoint;
	public uint		HonorPoint;
	public uint		TotalHonorPoint;
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct stPartyDungeonContribution
{
	public int		ClassCode;
	public uint		Damage;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	userName;
}

/// <summary>
/// A party member or invitable friend, as the party packets carry it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct stPartyFriend
{
	public long		AID;
	public int		CLASS;
	public int		LEVEL;
	public int		VIPGrade;
	public int		WarPoint;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	userName;
}

/// <summary>
/// Holds no strings, so no CharSet is needed; the record is 8 bytes, an int then a float.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct stSoulCoolTime
{
	public int		skillidx;
	public float	cooltime;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct stUserPlayCount
{
	public int		MatchType;
	public int		MapIndex;
	public int		DailyPlayCount;
	public int		DailyPlayLimitCount;
	public uint		resetcount;

	/// <summary>
	/// Five 4-byte reads in declaration order, 20 bytes in all, the same layout Write produces.
	/// </summary>
	internal stUserPlayCount(SimpleBinaryReader reader)
	{
		MatchType = reader.ReadInt32();
		MapIndex = reader.ReadInt32();
		DailyPlayCount = reader.ReadInt32();
		DailyPlayLimitCount = reader.ReadInt32();
		resetcount = reader.ReadUInt32();
	}

	/// <summary>
	/// Must stay in the constructor's order so that a written record reads back unchanged.
	/// </summary>
	internal void Write(SimpleBinaryWriter writer)
	{
		writer.WriteInt32(MatchType);
		writer.WriteInt32(MapIndex);
		writer.WriteInt32(DailyPlayCount);
		writer.WriteInt32(DailyPlayLimitCount);
		writer.WriteUInt32(resetcount);
	}
}

/// <summary>
/// One guild's squad in a guild war match: three member slots, a level of 0 marking an empty one.
/// </summary>
public struct stSquadInfo
{
	public const int MEMBER_COUNT = 3;

	public string	GuildName;
	public int		GuildMarkIndex;
	public int		GuildGrade;
	public int		squadPoint;
	public string[]	memberName;
	public int[]	memberClass;
	public int[]	memberLevel;

	/// <summary>
	/// Reads the guild header, then all three names, then the class array, then the level array, so
	/// member slot i is spread across three arrays at index i.
	/// </summary>
	internal stSquadInfo(SimpleBinaryReader reader)
	{
		GuildName = reader.ReadStringUnicode(20);
		GuildMarkIndex = reader.ReadInt32();
		GuildGrade = reader.ReadInt32();
		squadPoint = reader.ReadInt32();
		memberName = new string[MEMBER_COUNT];
		for (int i = 0; i < MEMBER_COUNT; ++i)
			memberName[i] = reader.ReadStringUnicode(20);
		// Each call reads MEMBER_COUNT ints into a new array.
		memberClass = reader.ReadInt32(MEMBER_COUNT);
		memberLevel = reader.ReadInt32(MEMBER_COUNT);
	}

	/// <summary>
	/// Null fields go out as empty strings or zeroed arrays so the record keeps its fixed size; a
	/// zeroed level array writes every slot as empty.
	/// </summary>
	internal void Write(SimpleBinaryWriter writer)
	{
		writer.WriteStringUnicode(GuildName ?? string.Empty, 20);
		writer.WriteInt32(GuildMarkIndex);
		writer.WriteInt32(GuildGrade);
		writer.WriteInt32(squadPoint);
		for (int i = 0; i < MEMBER_COUNT; ++i)
			writer.WriteStringUnicode(memberName != null && memberName[i] != null ? memberName[i] : string.Empty, 20);
		writer.WriteInt32(memberClass ?? new int[MEMBER_COUNT]);
		writer.WriteInt32(memberLevel ?? new int[MEMBER_COUNT]);
	}
}

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct stWorldGuildRank
{
	public int		rank;
	public int		grade;
	public int		win;
	public int		lose;
	public int		point;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
	public string	GuildName;
	public int		GuildMarkIndex;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct stWorldPVPRank
{
}

/// <summary>
/// An entry of the lord-of-master battle record list; the list carries its count before the entries.
/// </summary>
public struct stOverlordBattleRecord
{
	internal stOverlordBattleRecord(SimpleBinaryReader reader)
	{
	}
}

/// <summary>
/// One character of a multi-character join (SC_JOIN_MULTI): its class code, level, stats and gear.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct stJoinCharacter
{
	public int		code;
	public int		Level;
	public int		hp;
	public int		maxHp;
	public int		mp;
	public int		maxMp;
	public int		ultimateItemID;
	public IDGL		weapon;
	/// <summary>
	/// ByValArray fixes these arrays inline, so each record carries exactly seven parts and four
	/// souls of each kind.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
	public IDGL[]	parts;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public IDGL[]	activeSouls;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public IDGL[]	passiveSouls;
}
