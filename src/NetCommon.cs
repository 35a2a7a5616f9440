/*
 * Shared network types: an interface for objects that turn themselves into a byte array, a packed
 * one-field ping message, result codes for room joins and matchmaking, party readiness states, and
 * player and session kinds.
 */
using System.Runtime.InteropServices;

public interface IPacketizer
{
	byte[] ToPacketData();
}

/// <summary>
/// Pack = 1 with a single uint makes PingPong exactly 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct PingPong
{
	public uint				uiTick;
}

internal enum E_JOIN_RESULT
{
	eRoomJoinOK = 0,
	eRoomJoinFail = 1,
	eRoomJoinMemberFull = 2,
	eRoomJoinExistCharName = 3,
	eRoomJoined = 4,
	eTownJoined = 5,
	eRoomJoinRoomNotExists = 6,
	eRoomJoinNoReservation = 7,
}

internal enum E_MATCH_RESULT
{
	MATCH_FAIL = -1,
	MATCH_SUCCESS = 0,
	MATCH_SERVER_ERROR = 1,
	MATCH_TICKET_LOW = 2,
	MATCH_LEVEL_LOW = 3,
	MATCH_ALREADY_JOIN_ROOM = 4,
	MATCH_FRIEND_NOT_CONNECTED = 5,
	MATCH_FRIEND_DECLIEN = 6,
	MATCH_FRIEND_BUSY = 7,
	MATCH_FRIEND_PVP_OFF = 8,
	MATCH_RUBY_PVP_NOT_ENOUGH_RUBY = 9,
	MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED = 10,
	MATCH_NOT_SET_AID = 11,
	MATCH_FAIL_NO_SQUAD = 12,
	MATCH_FAIL_ACCOUNT_DATA_LOADING = 13,
	MATCH_WEB_REQUEST_ERROR = 14,
	MATCH_FAIL_NOT_SET_GUILD = 15,
	MATCH_ALEADY_REQUESTED = 16,
	MATCH_INVALID_PVPTYPE = 17,
	MATCH_NOT_SET_SERVERGROUPID = 18,
	MATCH_CANCEL_FAIL_NO_SQUAD = 19,
	MATCH_CANCEL_FAIL_NOT_FOUND_AID = 20,
	MATCH_CANCEL_SUCCESS = 21,
	MATCH_CANCEL_FAIL = 22,
	MATCH_SUCCESS_BOT = 23,
	MATCH_WAIT_TIMEOUT = 24,
	MATCH_NOT_ENOUGH_CASH = 36,
	MATCH_NOT_OPEN_TIME = 1890,
	MATCH_PVP_GUILD_REJOIN_TIME_LEFT = 1891,
	/// <summary>
	/// With no explicit value it follows the previous member, so it equals 1892.
	/// </summary>
	MATCH_SUCCESS_WAIT,
}

internal enum E_PARTY_PLAYABLE
{
	YES = 0,
	INGAME = 1,
	OTHER_PARTY = 2,
	INVITING = 3,
	MATCH_WAITING = 4,
	/// <summary>
	/// PLAYABLE is another name for YES; both are 0.
	/// </summary>
	PLAYABLE = YES,
}

public enum NET_PLAYER
{
	NONE = 0,
	OWNER = 1,
	PEER = 2,
}

public enum SESSION_TYPE
{
	LOGIN = 0,
	CHANNEL = 1,
	GAME = 2,
}
