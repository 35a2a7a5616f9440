/*
 * Declares fixed-layout structs for marshaling messages to and from unmanaged byte buffers, along
 * with small LitJson delegate and metadata types and tween-direction enums. Every struct except
 * csPartyDenyInvite uses sequential layout with Pack = 1, so its fields sit back to back in
 * declaration order with no padding. Each MarshalAs fixes a field's unmanaged width: I4, U4 and R4
 * take 4 bytes, I8 takes 8, I2 takes 2, and ByValTStr inlines a fixed character array, one byte
 * per character under the default ANSI char set. Field order is therefore part of the byte layout,
 * and reordering, adding or retyping a field moves every later offset.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;


//auto enumeration packet

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csNpcSpawn
{
    /// <summary>
    /// The five leading 4-byte fields fill offsets 0 to 19, so npcPos starts at byte 20.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public Int32 aiCode;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 aiReadyType;

    [MarshalAs(UnmanagedType.R4)]
    public Single sightRadius;
    
    [MarshalAs(UnmanagedType.R4)]
    public Single roamPatrolIdleDur;
    
    [MarshalAs(UnmanagedType.R4)]
    public Single roamingRadius;
    
    [MarshalAs(UnmanagedType.Struct)]
	public VECTOR3 npcPos;

    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR4 npcRot;
    
    /// <summary>
    /// This is a 40-character inline array. The marshaler keeps the last slot for the terminator,
    /// so at most 39 characters survive and longer strings are cut.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
    public String pathNodeName;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csOnlyDamage
{
    /// <summary>
    /// The struct holds three 4-byte fields, 12 bytes in all, with Entity at 0, damage at 4 and
    /// attackerEntity at 8.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public Int32 Entity;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 damage;   

    [MarshalAs(UnmanagedType.I4)]
    public Int32 attackerEntity;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csOverlordEnd
{	
	/// <summary>
	/// The size is 8 + 8 + 2 + 40, or 58 bytes. Without Pack = 1, the default packing would round
	/// the size up to 64, a multiple of the 8-byte Int64 alignment.
	/// </summary>
	[MarshalAs(UnmanagedType.I8)]
	public Int64 AID;
    
    [MarshalAs(UnmanagedType.I8)]
	public Int64 targetAID;    

	/// <summary>
	/// This is a UInt16 marshaled as 2 bytes at offset 16, not a bool.
	/// </summary>
	[MarshalAs(UnmanagedType.I2)]
	public UInt16 isWin;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
	public string targetName;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csOverlordStart
{	
	/// <summary>
	/// The layout is the same 58 bytes as csOverlordEnd, with isRevenge at offset 16 in place of
	/// isWin.
	/// </summary>
	[MarshalAs(UnmanagedType.I8)]
	public Int64 AID;
    
    [MarshalAs(UnmanagedType.I8)]
	public Int64 targetAID;    

	[MarshalAs(UnmanagedType.I2)]
	public UInt16 isRevenge;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
	public string targetName;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPartyAcceptInvite
{	
	/// <summary>
	/// The struct holds two 8-byte fields, 16 bytes, with PartyID at 0 and AID at 8.
	/// </summary>
	[MarshalAs(UnmanagedType.I8)]
    public long PartyID;    

    [MarshalAs(UnmanagedType.I8)]
    public long AID;        
}
/// <summary>
/// This struct carries no StructLayout attribute, so it gets the C# struct default of sequential
/// layout with default packing. Its three 8-byte fields leave no padding either way, giving 24
/// bytes.
/// </summary>
public struct csPartyDenyInvite
{
    [MarshalAs(UnmanagedType.I8)]
    public long PartyID;

    [MarshalAs(UnmanagedType.I8)]
    public long InviterAID;

    [MarshalAs(UnmanagedType.I8)]
    public long DenyAID;    
}
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPartyDestroy
{
	[MarshalAs(UnmanagedType.I8)]
    public long PartyID;    
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPartyExit
{
	[MarshalAs(UnmanagedType.I8)]
    public long PartyID;     

    [MarshalAs(UnmanagedType.I8)]
    public long AID;    
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPartyFriendList
{
	[MarshalAs(UnmanagedType.I8)]
    public long AID;        
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPartyInvite
{	
	/// <summary>
	/// InvitorInfo is an embedded struct, so its whole size sits between PartyID and InviteeAID and
	/// pushes InviteeAID past offset 8.
	/// </summary>
	[MarshalAs(UnmanagedType.I8)]
    public long PartyID;    

	[MarshalAs(UnmanagedType.Struct)]
	public stPartyFriend InvitorInfo;

    [MarshalAs(UnmanagedType.I8)]
    public long InviteeAID;    

	[MarshalAs(UnmanagedType.I4)]
	public int mapIndex;			
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPartyStart
{
    [MarshalAs(UnmanagedType.I8)]
    public long PartyID;    
	
	[MarshalAs(UnmanagedType.I4)]
	public int mapIndex;			
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPing
{
    /// <summary>
    /// csPing and csPingTest have the same 4-byte layout, so only the struct type tells them apart.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPingTest
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csProjectile
{
    /// <summary>
    /// Entity is at 0 and skillIndex is at 4, 8 bytes in all.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;	

	[MarshalAs(UnmanagedType.I4)]
	public Int32 skillIndex;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csPvpPlayCntReset
{
    [MarshalAs(UnmanagedType.I4)]
    public Int32 pvptype;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 mapindex;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csReady
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct csRegistPushToken
{
    /// <summary>
    /// The values 100, 200 and 300 are explicit. PushType below is a plain Int32, so it is set by
    /// casting a member; for example, (int)ePushType.GoogleFCM_ToAndroid gives 200.
    /// </summary>
    public enum ePushType
    {
        AppleAPNS = 100,

        GoogleFCM_ToAndroid = 200,
        GoogleFCM_ToiOS = 300,        
    }

    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    public Int32 PushType;

    /// <summary>
    /// This is a 256-character inline array, which makes the struct 260 bytes, and a token keeps at
    /// most 255 characters.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
    public string PushToken;
}

/// <summary>
/// CharSet.Unicode affects only string fields, and this struct has none. Its layout is CID at 0
/// followed by ten Int32 fields, 48 bytes in all.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct csReloadCharacterData
{
    /// <summary>
    /// The ten members, 0 to 9, are listed in the same order as the ten Int32 fields after CID.
    /// </summary>
    public enum E_DATA_RELOAD_TYPE
    {
        E_DATA_RELOAD_TYPE_ACCOUNT = 0,
        E_DATA_RELOAD_TYPE_ACCOUNT_VIP_LEVEL = 1,
        E_DATA_RELOAD_TYPE_CHARACTER = 2,
        E_DATA_RELOAD_TYPE_CHARACTER_LEVEL = 3,
        E_DATA_RELOAD_TYPE_USERCHARACTERGROUP = 4,
        E_DATA_RELOAD_TYPE_DAILY_PLAYCNT = 5,
        E_DATA_RELOAD_TYPE_EQUIP_ITEM = 6,
        E_DATA_RELOAD_TYPE_ACTIVE_SOUL = 7,
        E_DATA_RELOAD_TYPE_PASSIVE_SOUL = 8,        
        E_DATA_RELOAD_TYPE_PVP_RECORD = 9
     };

    [MarshalAs(UnmanagedType.I8)]
    public Int64 CID; 

    [MarshalAs(UnmanagedType.I4)]
    public Int32 Account;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 VipLevel;
    
    [MarshalAs(UnmanagedType.I4)]
    public Int32 Character;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 Level;
    
    [MarshalAs(UnmanagedType.I4)]
    public Int32 CharGroup;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 DailyPlayCnt;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 Inventory;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 ActiveSoul;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 PassiveSoul;    

    [MarshalAs(UnmanagedType.I4)]
	public Int32 PVPRecord;   
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csRespawnRadiusEffectObj
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 projectileID;  //skillEffectID

    [MarshalAs(UnmanagedType.I4)]
    public Int32 targetEntity;

    /// <summary>
    /// skillLevel sits at offset 12, which places AddOwner at 16 and skillID at 20. In
    /// csRespawnRadiusEffectObjForBuff, which has no skillLevel, those fields are at 12 and 16, so
    /// the two layouts do not match byte for byte.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public Int32 skillLevel;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 AddOwner;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 skillID;

    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 TargetPos;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csRespawnRadiusEffectObjForBuff
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 projectileID;  //skillEffectID

    [MarshalAs(UnmanagedType.I4)]
    public Int32 targetEntity;

    /// <summary>
    /// AddOwner comes straight after targetEntity here, at offset 12.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public Int32 AddOwner;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 skillID;

    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 TargetPos;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csResurrection
{
    /// <summary>
    /// Hp is an unsigned 4-byte value at offset 4, and Pos starts at offset 8.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;

    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Hp;   //Hp

    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Pos;   //Pos
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csRewardPvP
{
    /// <summary>
    /// Entity is at 0 and pvpType is at 4, 8 bytes in all.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;

	[MarshalAs(UnmanagedType.I4)]
	public int pvpType;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csRingout
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csServerChange
{
    /// <summary>
    /// AID is at 0, and the three Int32 fields follow at 8, 12 and 16, for 20 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.I8)]
	public Int64 AID;
    
    [MarshalAs(UnmanagedType.I4)]
	public Int32 myServerGroupID;

    [MarshalAs(UnmanagedType.I4)]
	public Int32 destServerGroupID;

	[MarshalAs(UnmanagedType.I4)]
	public Int32 reason;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csServerEnter
{
    /// <summary>
    /// The 20-byte layout matches csServerChange. isEditor is an Int32, not a bool.
    /// </summary>
    [MarshalAs(UnmanagedType.I8)]
	public Int64 AID;
    
    [MarshalAs(UnmanagedType.I4)]
	public Int32 myServerGroupID;

	[MarshalAs(UnmanagedType.I4)]
	public Int32 RoomNumber;    

	[MarshalAs(UnmanagedType.I4)]
	public Int32 isEditor;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csSkill
{
    /// <summary>
    /// Pos follows Entity at offset 4 and Dir follows Pos, so the size of VECTOR3 decides where
    /// skillIndex and skillLevel fall.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
    
    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Pos;	

    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Dir;		

    [MarshalAs(UnmanagedType.U4)]
    public UInt32 skillIndex;  

    [MarshalAs(UnmanagedType.I4)]
    public Int32 skillLevel;  
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csSnailLogin
{
    /// <summary>
    /// Three 80-character ANSI arrays plus four Int32 fields make 256 bytes, and each string keeps
    /// at most 79 characters.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string uid;
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string sessionId;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string loginStr;

    [MarshalAs(UnmanagedType.I4)]
	public int PlatformType;        

    [MarshalAs(UnmanagedType.I4)]
	public int BillingType;                     

    [MarshalAs(UnmanagedType.I4)]
	public int Version;                     

    [MarshalAs(UnmanagedType.I4)]
	public int isEditor;                        
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csSnailLogin_AOS
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
    public string uid;
    
    /// <summary>
    /// sessionId and loginStr widen to 1025 characters each, so this layout is 80 + 1025 + 1025 +
    /// 16 = 2146 bytes. PlatformType sits at offset 2130 here, not at 240 as in csSnailLogin.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1025)]
    public string sessionId;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1025)]
    public string loginStr;

    [MarshalAs(UnmanagedType.I4)]
	public int PlatformType;        

    [MarshalAs(UnmanagedType.I4)]
	public int BillingType;                     

    [MarshalAs(UnmanagedType.I4)]
	public int Version;                     

    [MarshalAs(UnmanagedType.I4)]
	public int isEditor;                        
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csSpawn
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
    
    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Pos;	
    
    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Dir;		
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csStartMove
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
    
    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Dir;		
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csStopMove
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
    
    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Pos;

    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Dir;		
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csSweepPlay
{
    /// <summary>
    /// AID is at 0, and the four Int32 fields follow at 8 through 20, for 24 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.I8)]
    public Int64 AID;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 Level;

	[MarshalAs(UnmanagedType.I4)]
	public Int32 MatchType;         //E_GAMEMODE

	[MarshalAs(UnmanagedType.I4)]
	public Int32 PartySubMatchType;         //(String)E_MATCH_SUB

    [MarshalAs(UnmanagedType.I4)]
    public Int32 MapIndex;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csTodayRewardGuildWar
{
    /// <summary>
    /// FAIL is 0 and GET is 3. RequestType is a UInt32, so a member is stored by casting; for
    /// example, (uint)E_GUILDWAR.CHECK is 2.
    /// </summary>
    public enum E_GUILDWAR
    {
        FAIL,
        SUCCESS,
        CHECK,
        GET
    }

    [MarshalAs(UnmanagedType.U4)]
    public UInt32 RequestType;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csTurn
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
    
    [MarshalAs(UnmanagedType.Struct)]
    public VECTOR3 Pos;	
    
    /// <summary>
    /// hori and verti are 4-byte floats placed after Pos.
    /// </summary>
    [MarshalAs(UnmanagedType.R4)]
	public Single hori;

    [MarshalAs(UnmanagedType.R4)]
	public Single verti;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csUDPLogin
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csUseItem
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 Entity;

    /// <summary>
    /// The struct holds four 4-byte fields, 16 bytes in all.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
	public Int32 itemCode;	

    [MarshalAs(UnmanagedType.I4)]
	public Int32 spawnIndex;	

    [MarshalAs(UnmanagedType.I4)]
	public Int32 itemID;	
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csWorldRankPvP
{
    /// <summary>
    /// The struct holds three Int32 fields, 12 bytes in all.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public Int32 pvpType;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 rankType;

    [MarshalAs(UnmanagedType.I4)]
    public Int32 version;
}

// Xigncode Packet
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csXignCode
{
    /// <summary>
    /// AccountID is at 0 and a 128-character ANSI Cookie starts at 8, for 136 bytes. Cookie keeps
    /// at most 127 characters.
    /// </summary>
    [MarshalAs(UnmanagedType.I8)]
    public Int64 AccountID;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string Cookie;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct scXignCode
{
    /// <summary>
    /// Its single Int32 field makes this a 4-byte struct.
    /// </summary>
    [MarshalAs(UnmanagedType.I4)]
    public Int32 dummy;
}




namespace LitJson
{
	/// <summary>
	/// The five members take the values 0 to 4 in declaration order.
	/// </summary>
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}

    /// <summary>
    /// The two ExporterFunc delegates differ in arity, so both names coexist. The internal one
    /// takes object, and the public generic one takes a typed T.
    /// </summary>
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

    /// <summary>
    /// As with ExporterFunc, the internal form maps object to object, and the public generic form
    /// maps TJson to TValue.
    /// </summary>
    internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);

	/// <summary>
	/// MemberInfo is the common base of FieldInfo and PropertyInfo, so Info alone does not fix
	/// which kind it is; IsField carries that distinction alongside Type.
	/// </summary>
	internal struct PropertyMetadata
	{
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}

    /// <summary>
    /// This delegate takes no arguments and returns an IJsonWrapper.
    /// </summary>
    public delegate IJsonWrapper WrapperFactory ();
}

namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// The values are -1, 0 and 1, so the sign alone separates Reverse from Forward, with
		/// Toggle at zero.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum EnableCondition
	{
		/// <summary>
		/// The values are explicit, 0 to 2, with DoNothing as the default.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	public enum DisableCondition
	{
        /// <summary>
        /// DisableAfterReverse and DisableAfterForward share the values -1 and 1 with
        /// Direction.Reverse and Direction.Forward, and DoNotDisable shares 0 with Toggle.
        /// </summary>
        DisableAfterReverse = -1,
		DoNotDisable = 0,
        DisableAfterForward = 1,
	}

}
