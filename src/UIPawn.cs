/*
 * Builds display-only characters for UI screens, either from a friend's data (FriendSpawn) or from
 * the player's own character at a slot index (Spawn). Each path loads a bone prefab and merges
 * every non-weapon equipment mesh into one skinned mesh. It then adds a UIPawn with an Animator
 * picked by class code, and a PlayerController whose camera controller is removed and which is
 * disabled once the weapon is attached. The UIPawn runs a coroutine loop that every five seconds
 * raises one of three wait bool parameters at random, while a helper coroutine lowers a bool
 * again.
 */
using CALRERO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 이 스크립트는 UI용도 힘, 방어구 시전시 사용됨
/// </summary>
public class UIPawn : Pawn
{
    /// <summary>
    /// Assigned only for the KNT and RNG class codes; for any other code it stays null and the idle
    /// loop stops after its first wait.
    /// </summary>
    Animator m_uiPawnator;
    bool m_bSelected = false;
    /// <summary>
    /// Index into m_strAnimName of the wait bool most recently set true; DelayStopAnim reads it to
    /// know which bool to clear.
    /// </summary>
    int m_nAnimIndex;
    /// <summary>
    /// Each spawn method fills this with exactly three names, which matches the 0 to 2 range drawn
    /// in DelayAnimBlend.
    /// </summary>
    List<string> m_strAnimName = new List<string>();

    public UIPawn()
        : base()
    {
    }

    public Animator UIPawnAtor
    {
        get { return m_uiPawnator; }
        set { m_uiPawnator = value; }
    }

    /// <summary>
    /// 11월 25일 업데이트 때문에 넣은 변수
    /// true면 animator가 돌고있는 상태,
    /// false면 animator가 처음 시작 애니메이션 (대기) 상태
    /// </summary>
    public bool IsSelected
    {
        // The idle loop in this class does not consult this flag; it is only stored and returned
        // here.
        get { return m_bSelected; }
        set { m_bSelected = value; }
    }

    /// <summary>
    /// Overridden with an empty body, so spawning a UI pawn does no extra work here.
    /// </summary>
    public override void OnSpawning()
    {
    }

    /// <summary>
    /// Returns null and sets _pawn to null when the bone prefab fails to load; otherwise returns
    /// the root object and hands back its UIPawn through _pawn.
    /// </summary>
    public static GameObject FriendSpawn(Friend friendData, out Pawn _pawn)
    {
        string resname = GAME.GetInstance().getCharResNameByCode(friendData.GetSelectFriend().nClassType, false);
        GameObject _res = (GameObject)ResManager.Instance.Load("Character/" + resname + "/bone");
        if (_res == null)
        {
            _pawn = null;
            return null;
        }

        _res.name = resname;
        _res.tag = "PAWN";
        _res.layer = (int)CALRERO.LAYERS.PC;

        //Spawner data
        List<CombineInstance> _listCombine = new List<CombineInstance>();
        List<Material> _listMaterial = new List<Material>();
        List<Transform> _listBone = new List<Transform>();
        Transform[] m_arrTransform = _res.GetComponentsInChildren<Transform>();

        int costumeItemId = 0;
        int weaponItemId = 0;
        int weaponEnchantGrade = 0;
        // The first pass only finds the worn costume; if several qualify, the last one in the list
        // wins.
        bool hasWear = false;
        bool hasAllInOne = false;
        List<Item> _listEquipItem = friendData.GetEquipItem(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP);
        for (int i = 0; i < _listEquipItem.Count; i++)
        {
            Item _item = _listEquipItem[i];
            // The costume table is indexed only when the position test passes, because &&
            // short-circuits; column 1 of a costume row holds its item type.
            if (GAME.GetInstance().ItemMgr.getEquipPosBycode(_item.nItemID).Equals("EquipPosition_Costume") && Data.GetInstance().ITEM_COSTUME_Dic[_item.nItemID][1].Equals("ItemType_Wear"))
            {
                hasWear = true;
                costumeItemId = _item.nItemID;
                if (Pawn.IsAllInOneCostume(costumeItemId))
                {
                    hasAllInOne = true;
                }
            }
        }

        // This pass must follow the first, because makeCharacter needs costumeItemId and hasWear
        // for every part, including parts listed before the costume.
        for (int i = 0; i < _listEquipItem.Count; i++)
        {
            Item _item = _listEquipItem[i];
            if (!GAME.GetInstance().ItemMgr.getEquipPosBycode(_item.nItemID).Equals("EquipPosition_Weapon"))
            {
                makeCharacter(_item.nItemID, costumeItemId, _item.nEnchantGrade, _item.nEnchantLevel, resname, _listCombine, m_arrTransform, _listBone, _listMaterial, hasWear);
            }
            else if (GAME.GetInstance().ItemMgr.getEquipPosBycode(_item.nItemID).Equals("EquipPosition_Weapon"))
            {
                // Weapons are not merged into the body mesh; their id and grade are kept for
                // makeWeapon, and the last weapon in the list wins.
                weaponItemId = _item.nItemID;
                weaponEnchantGrade = _item.nEnchantGrade;
            }
        }

        SkinnedMeshRenderer _skinned = _res.GetComponent<SkinnedMeshRenderer>();
        _skinned.sharedMesh = new Mesh();
        // With mergeSubMeshes false each part stays its own submesh, so submesh i lines up with
        // material i in _listMaterial; with useMatrices false, part transforms are ignored.
        _skinned.sharedMesh.CombineMeshes(_listCombine.ToArray(), false, false);
        _skinned.bones = _listBone.ToArray();
        _skinned.materials = _listMaterial.ToArray();

        UIPawn _pc1 = _res.AddComponent<UIPawn>();
        _pc1.CODE = friendData.GetSelectFriend().nClassType;
        _pc1.teamType = TEAM_TYPE.PC_1;
        _pc1.bCanControl = false;

        // These names must match bool parameters in the attached animator controllers.
        _pc1.m_strAnimName.Add("bWait1");
        _pc1.m_strAnimName.Add("bWait2");
        _pc1.m_strAnimName.Add("bWait3");

        if (friendData.GetSelectFriend().nClassType == (int)SLOT_IDX.KNT)
        {
            _pc1.m_uiPawnator = attachAnimator(_res, "Character/Animator/HomeAnimator");
        }
        else if (friendData.GetSelectFriend().nClassType == (int)SLOT_IDX.RNG)
        {
            _pc1.m_uiPawnator = attachAnimator(_res, "Character/Animator/HomeAnimator2");
        }

        // The first idle switch happens five seconds after spawn.
        _pc1.StartCoroutine(_pc1.DelayAnimBlend(5.0f));

        PlayerController _pc = Pawn.attachPlayerController(_res);
        // The camera controller is removed so this display pawn never drives the camera.
        Object.Destroy(_pc.GetComponent<CameraController>());

        string weaponResName = string.Empty;
        // An all-in-one costume supplies its own weapon model from column 9 of its costume row and
        // passes its id to makeWeapon; RNG characters also get the "ds" argument.
        if (hasAllInOne)
        {
            List<string> list = Data.GetInstance().ITEM_COSTUME_Dic[costumeItemId];
            weaponResName = list[9];
            makeWeapon(_res, _pc, weaponResName, null, friendData.GetSelectFriend().nClassType == (int)SLOT_IDX.RNG ? "ds" : string.Empty, weaponEnchantGrade, costumeItemId);
        }
        else
        {
            weaponResName = GAME.GetInstance().ItemMgr.GetResModelByIDGradeNLevel(weaponItemId, weaponEnchantGrade);
            makeWeapon(_res, _pc, weaponResName, null, friendData.GetSelectFriend().nClassType == (int)SLOT_IDX.RNG ? "ds" : string.Empty, weaponEnchantGrade, 0);
        }

        // touch layer
        _pc.weapon.gameObject.layer = (int)LAYERS.PC;

        if (_pc.subWeapon != null)
        {
            _pc.subWeapon.gameObject.layer = (int)LAYERS.PC;
        }

        {
            _res.AddComponent<CharacterTouch>();
            _res.AddComponent<CapsuleCollider>();
            _res.GetComponent<CapsuleCollider>().radius = 0.5f;
            // The two-argument Vector3 constructor sets z to 0, so the center becomes (x, 1.6, 0);
            // with height 2 the capsule spans y 0.6 to 2.6.
            _res.GetComponent<CapsuleCollider>().center = new Vector3(_res.GetComponent<CapsuleCollider>().center.x, 1.6f);
            _res.GetComponent<CapsuleCollider>().height = 2.0f;
        }

        // Disabled only after makeWeapon has used it, so the controller holds the weapons without
        // processing anything itself.
        _pc.enabled = false;
        _res.GetComponent<SkinnedMeshRenderer>().receiveShadows = false;

        _pawn = _pc1;

        // Stats come from the friend data converted into character data, applied after the model
        // is complete.
        _pc1.initStat(friendData.convertCharData());

        return _res;
    }

    /// <summary>
    /// code selects the class model and animator, cid becomes PawnID, nIndex picks the account's
    /// character slot, and bTouchEnable decides whether CharacterTouch is added.
    /// </summary>
    public static GameObject Spawn(int code, long cid, int nIndex, bool bTouchEnable = true)
    {
        string resname = GAME.GetInstance().getCharResNameByCode(code, false);
        GameObject _res = (GameObject)ResManager.Instance.Load("Character/" + resname + "/bone");
        if (_res == null)
        {
            return null;
        }

        _res.name = resname;
        _res.tag = "PAWN";
        _res.layer = (int)CALRERO.LAYERS.PC;

        //Spawner data
        List<CombineInstance> _listCombine = new List<CombineInstance>();
        List<Material> _listMaterial = new List<Material>();
        List<Transform> _listBone = new List<Transform>();
        Transform[] m_arrTransform = _res.GetComponentsInChildren<Transform>();

        int costumeItemId = 0;
        int weaponItemId = 0;
        // Unlike FriendSpawn, this path keeps the weapon's enchant level rather than its grade.
        int weaponEnchantLevel = 0;
        bool hasWear = false;
        bool hasAllInOne = false;
        List<Item> _listEquipItem = GAME.GetInstance().accountInfo.stCharInfo[nIndex].getEquipItems();
        for (int i = 0; i < _listEquipItem.Count; i++)
        {
            Item _item = _listEquipItem[i];
            if (GAME.GetInstance().ItemMgr.getEquipPosBycode(_item.nItemID).Equals("EquipPosition_Costume") && Data.GetInstance().ITEM_COSTUME_Dic[_item.nItemID][1].Equals("ItemType_Wear"))
            {
                hasWear = true;
                costumeItemId = _item.nItemID;
                if (Pawn.IsAllInOneCostume(costumeItemId))
                {
                    hasAllInOne = true;
                }
            }
        }

        for (int i = 0; i < _listEquipItem.Count; i++)
        {
            Item _item = _listEquipItem[i];
            if (!GAME.GetInstance().ItemMgr.getEquipPosBycode(_item.nItemID).Equals("EquipPosition_Weapon"))
            {
                makeCharacter(_item.nItemID, costumeItemId, _item.nEnchantGrade, _item.nEnchantLevel, resname, _listCombine, m_arrTransform, _listBone, _listMaterial, hasWear);
            }
            else if (GAME.GetInstance().ItemMgr.getEquipPosBycode(_item.nItemID).Equals("EquipPosition_Weapon"))
            {
                weaponItemId = _item.nItemID;
                weaponEnchantLevel = _item.nEnchantLevel;
            }
        }

        SkinnedMeshRenderer _skinned = _res.GetComponent<SkinnedMeshRenderer>();
        _skinned.sharedMesh = new Mesh();
        _skinned.sharedMesh.CombineMeshes(_listCombine.ToArray(), false, false);
        _skinned.bones = _listBone.ToArray();
        _skinned.materials = _listMaterial.ToArray();

        //Mecanim Animator 
        // 01-05 자식객체로 붙이던걸 동일 오브젝트로 변경.

        UIPawn _pc1 = _res.AddComponent<UIPawn>();
        _pc1.CODE = code;
        _pc1.teamType = TEAM_TYPE.PC_1;
        _pc1.bCanControl = false;

        // PawnID is set here from cid; FriendSpawn leaves it unset.
        _pc1.PawnID = cid;

        _pc1.m_strAnimName.Add("bWait1");
        _pc1.m_strAnimName.Add("bWait2");
        _pc1.m_strAnimName.Add("bWait3");

        if (code == (int)SLOT_IDX.KNT)
        {
            _pc1.m_uiPawnator = attachAnimator(_res, "Character/Animator/HomeAnimator");
        }
        else if (code == (int)SLOT_IDX.RNG)
        {
            _pc1.m_uiPawnator = attachAnimator(_res, "Character/Animator/HomeAnimator2");
        }

        _pc1.StartCoroutine(_pc1.DelayAnimBlend(5.0f));

        PlayerController _pc = Pawn.attachPlayerController(_res);
        Object.Destroy(_pc.GetComponent<CameraController>());

        string weaponResName = string.Empty;
        if (hasAllInOne)
        {
            List<string> list = Data.GetInstance().ITEM_COSTUME_Dic[costumeItemId];
            weaponResName = list[9];
            makeWeapon(_res, _pc, weaponResName, null, code == (int)SLOT_IDX.RNG ? "ds" : string.Empty, weaponEnchantLevel, costumeItemId);
        }
        else
        {
            // An equipped god weapon takes priority over the regular weapon item whenever no
            // all-in-one costume is worn.
            GodWeaponItem godWeapon = GAME.GetInstance().getSelectedCharacterInfo().GetEquipGodWeapon();
            if (godWeapon != null)
            {
                // The grade comes from the enchant level column of the god weapon's own row, while
                // the model and extra resource come from the row of its base item.
                int grade = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[godWeapon.m_iItemID][(int)ITEM_ULTIMATE.ENCHANT_LEVEL]);
                weaponResName = Data.GetInstance().ULTIMATE_Dic[godWeapon.m_iBaseItemID][(int)AfterSkillManager.ITEM_ULTIMATE_INDEX.ULTIMATE_RESOURCE];
                string etcResWeapon = Data.GetInstance().ULTIMATE_Dic[godWeapon.m_iBaseItemID][(int)AfterSkillManager.ITEM_ULTIMATE_INDEX.ULTIMATE_ETCRESOURCE];
                makeWeapon(_res, _pc, weaponResName, null, code == (int)SLOT_IDX.RNG ? "ds" : string.Empty, grade, 0, etcResWeapon);
            }
            else
            {
                // The model is looked up with the grade fixed at 1, and the stored enchant level
                // is passed to makeWeapon separately.
                weaponResName = GAME.GetInstance().ItemMgr.GetResModelByIDGradeNLevel(weaponItemId, 1);
                // feedback 수정- item전용 enchant로 값을 변경
                makeWeapon(_res, _pc, weaponResName, null, code == (int)SLOT_IDX.RNG ? "ds" : string.Empty, weaponEnchantLevel, 0);
            }
        }

        if (_pc.weapon != null)
        {
            // NGUITools.SetLayer applies the layer to the weapon and all of its children, where
            // FriendSpawn sets only the weapon object itself.
            NGUITools.SetLayer(_pc.weapon.gameObject, (int)CALRERO.LAYERS.PC);
        }

        if (_pc.subWeapon != null)
        {
            NGUITools.SetLayer(_pc.subWeapon.gameObject, (int)CALRERO.LAYERS.PC);
        }

        {
            if (bTouchEnable == true)
            {
                _res.AddComponent<CharacterTouch>();
            }
            _res.AddComponent<CapsuleCollider>();
            _res.GetComponent<CapsuleCollider>().radius = 0.5f;
            _res.GetComponent<CapsuleCollider>().center = new Vector3(_res.GetComponent<CapsuleCollider>().center.x, 1.6f);
            _res.GetComponent<CapsuleCollider>().height = 2.0f;
        }

        _pc.enabled = false;
        _res.GetComponent<SkinnedMeshRenderer>().receiveShadows = false;

        if (AnimateUI.GetInstance() != null)
        {
            // The new pawn is registered as the home screen pawn only when an AnimateUI instance
            // exists.
            AnimateUI.GetInstance().HomePawn = _pc1;
        }

        return _res;
    }


    /// <summary>
    /// 대기 타이머
    /// 타이머 시간마다 animator의 bool값을 3개중 하나 번갈아가며 돌림
    /// </summary>
    IEnumerator DelayAnimBlend(float fTime)
    {
        // Each pass waits, switches one wait bool, then schedules the next pass; when the animator
        // is null, no further pass is scheduled and the loop ends.
        yield return new WaitForSeconds(fTime);

        {
            if (m_uiPawnator != null)
            {
        // DelayStopAnim resumes no earlier than a later frame and reads m_nAnimIndex only then, so
        // by that time the index already points at the bool set below, which is turned false again
        // shortly after being raised.
        StartCoroutine(DelayStopAnim(0.0f));
        // The integer Random.Range excludes its upper bound, giving 0, 1 or 2; the same index can
        // be drawn twice in a row.
        m_nAnimIndex = UnityEngine.Random.Range(0, 3);
        m_uiPawnator.SetBool(m_strAnimName[m_nAnimIndex], true);
        // Rescheduling every five seconds keeps the loop running for as long as this component
        // lives.
        StartCoroutine(DelayAnimBlend(5.0f));
    }
}
    }

    /// <summary>
    /// 대기상태 동작해주는 animator는
    /// 대기 타이머가 시작되면 bool값 초기화가 되지 않기 때문에 따로 빼줌
    /// </summary>
    IEnumerator DelayStopAnim(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        // Clears whichever wait bool m_nAnimIndex names when the wait ends, not the one current
        // when the coroutine was started.
        m_uiPawnator.SetBool(m_strAnimName[m_nAnimIndex], false);
    }
}
