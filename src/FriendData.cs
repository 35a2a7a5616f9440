/*
 * Models a friend. Friend carries the list entry from the friend-list response and owns a
 * FriendInfo with class, level, experience and items. Friend.SetFriendInfo and InitList only
 * create an empty FriendInfo whose ItemList is null. FriendInfo.SetFriendInfo must therefore run
 * before GetEquipItem or convertCharData, which both walk ItemList. convertCharData turns the
 * equipped items into a CharacterData.
 */
using System.Collections.Generic;

public class Friend
{
    public int nIndex;
    public long nAID;
    public int nLevel;
    public string strName;
    public int nLastAccess;
    public int nKeySpanTime;
    public int nClassType;
    public int nSelectIndex;
    public bool bIsFriend;
    public string strGuildName;
    public int iGuildMark;

    public FriendInfo[] FriendInfoList;
    public FriendInfo FriendInfo;

    public List<Soul> SkillSoulList;
    public List<Soul> SubSoulList;

    public int GodWeaponID = 0;

    public Friend()
    {
    }

    public void InitList()
    {
        FriendInfo = new FriendInfo();

        SkillSoulList = new List<Soul>();
        SubSoulList = new List<Soul>();
    }

    //접속한후 친구리스트에서 호출..
    public void SetFriendInfo(int index, long aid, string name, int lastAccess, int keySpanTime, string isfriend, JSONObject friendCharInfo)
    {
        nIndex = index;
        nAID = aid;
        nLevel = friendCharInfo.GetInt("level");
        strName = name;
        nLastAccess = lastAccess;
        nKeySpanTime = keySpanTime;
        nClassType = friendCharInfo.GetInt("Class");
        nSelectIndex = 0;
        // Only the exact string Y marks a friend; anything else, including null, gives false.
        bIsFriend = isfriend == "Y";
        FriendInfo = new FriendInfo();

        SkillSoulList = new List<Soul>();
        SubSoulList = new List<Soul>();
    }
    public List<Item> GetEquipItem(CALRERO.E_ITEM_LIST_TYPE eType = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP)
    {
        List<Item> equipList = new List<Item>();
        for (int i = 0; i < FriendInfo.ItemList.Count; i++)
        {
            // The accessory type returns only accessories; every other type returns all items that
            // are not accessories.
            if (eType == CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY)
            {
                if (GAME.GetInstance().ItemMgr.GetItemEquipType(this.FriendInfo.ItemList[i].nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
                {
                    equipList.Add(this.FriendInfo.ItemList[i]);
                }
            }
            else
            {
                if (GAME.GetInstance().ItemMgr.GetItemEquipType(this.FriendInfo.ItemList[i].nItemID) != CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
                {
                    equipList.Add(this.FriendInfo.ItemList[i]);
                }
            }
        }
        return equipList;
    }

    public FriendInfo GetSelectFriend()
    {
        // SetFriendInfo resets nSelectIndex to 0. FriendInfoList is not allocated in this class,
        // so it must be assigned before this call.
        return FriendInfoList[nSelectIndex];
    }

    public CharacterData convertCharData()
    {
        CharacterData v = new CharacterData();
        v.code = this.FriendInfo.nClassType;
        v.Exp = this.FriendInfo.nExp;
        v.Level = this.FriendInfo.nLevel;
        v.GodWeaponID = GodWeaponID;

        foreach (Item item in this.FriendInfo.ItemList)
        {
            // Unequipped items are skipped. An equipped weapon fills weaponIDGL, so with several
            // weapons the last one wins. Every other equipped item is appended to partIDGLs with a
            // trailing 0.
            if (item.bEqiup)
            {
                if (item.IsWeapon())
                {
                    v.weaponIDGL.ID = item.nItemID;
                    v.weaponIDGL.GRADE = item.nEnchantGrade;
                    v.weaponIDGL.LEVEL = item.nEnchantLevel;
                }
                else
                {
                    v.partIDGLs.Add(new IDGL(item.nItemID, item.nEnchantGrade, item.nEnchantLevel, 0));
                }
            }
        }

        return v;
    }

}

public class FriendInfo
{
    public long nCID;

    public int nClassType;

    public int nLevel;

    public int nExp;

    public List<Item> ItemList;

    public int[] ItemOptionValues = null;

    public FriendInfo()
    {
    }

    public void SetFriendInfo(long cid, int classType, int level, int exp)
    {
        nCID = cid;
        nClassType = classType;
        nLevel = level;
        nExp = exp;
        ItemList = new List<Item>();
        // Creates ItemList and a 14-slot option array, replacing any earlier contents.
        ItemOptionValues = new int[14];
    }
    public List<Item> GetEquipItem()
    {
        List<Item> equipList = new List<Item>();
        for (int i = 0; i < ItemList.Count; i++)
        {
            // An item matches when its class number is one above this class; nClassType 2 keeps
            // items whose nClassType is 3.
            if (nClassType + 1 == ItemList[i].nClassType)
            {
                equipList.Add(ItemList[i]);
            }
        }
        return equipList;

    }

}
