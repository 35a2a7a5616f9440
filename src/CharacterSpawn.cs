/*
 * Spawns the 3D model of an account character or a friend under this object for UI display. Before
 * spawning an account character, it recomputes item and soul stats for every character on the
 * account. It then recomputes the combat power totals. Each spawn sets the model's scale from this
 * object's scale times characterScale, turns off its shadows and attaches a class-specific light.
 * Update keeps the spawned account character on the parent's position every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSpawn : MonoBehaviour 
{
    /// <summary>
    /// Only classes 1 and 2 overwrite this value. Any other class keeps the current value, which
    /// starts as zero.
    /// </summary>
    public Vector3  characterScale = Vector3.zero;
    
    [HideInInspector]
    public Pawn     _pawn = null;

    GameObject      _player;
    Animator        m_UIHomeAtor;
    bool            m_bSpawn = false;
    [HideInInspector] 
    public GameObject   m_kLightPrefab = null;
    
    public GameObject Player
    {
        get { return _player; }
        set { _player = value; }
    }

    public Animator UIHomeAnimator
    {
        get { return m_UIHomeAtor; }
        set { m_UIHomeAtor = value; }
    }    
    
    public bool IsSpawn
    {
        get { return m_bSpawn; }
        set { m_bSpawn = value; }
    }

    public GameObject SpawnCharacter(int nIndex, bool bTouchEnable = true)
    {
        // For each account character, item options are applied to its attack and defense stats,
        // and both stats run InitSomeData. Then each equipped soul applies its cooldown reduction
        // and added stats, passing the character's list index.
        for(int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; i++) 
        {
			int nClass = GAME.GetInstance().accountInfo.stCharInfo[i].nClassType - 1;
			APSTAT ap = GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClass];
			DPSTAT dp = GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClass];
            
            GAME.GetInstance().ItemMgr.SetItemOptionStat(ap, dp, GAME.GetInstance().accountInfo.stCharInfo[i].stItemList);
            ap.InitSomeData();
            dp.InitSomeData();
            
            foreach(KeyValuePair< int, Soul > iter in GAME.GetInstance().accountInfo.stCharInfo[i].EquipSkillSoulDic)
            {
                Soul soul = iter.Value;
                
                GAME.GetInstance().SoulMgr.SetReduceCoolTime(ref soul, GAME.GetInstance().accountInfo.stCharInfo[i].nClassType);
                GAME.GetInstance().SoulMgr.SetAddStat(GAME.GetInstance().accountInfo.stCharInfo[i].nClassType, i, soul, false, false, false, false);
            }               
		}

        // Power totals are recalculated only after every character's stats have been rebuilt.
        GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint(false);

        _player = UIPawn.Spawn(GAME.GetInstance().accountInfo.stCharInfo[nIndex].nClassType, GAME.GetInstance().accountInfo.stCharInfo[nIndex].nCID, nIndex, bTouchEnable);
        _player.transform.position = Vector3.zero;
        _player.transform.rotation = new Quaternion(gameObject.transform.rotation.x, gameObject.transform.rotation.y + 180,
                                                gameObject.transform.rotation.z, gameObject.transform.rotation.w);

        // Scale and light are chosen from the selected character's class.
        if(GAME.GetInstance().getSelectedCharacterInfo().nClassType == 1)
        {
            characterScale = new Vector3(0.59f, 0.59f, 0.59f);
        }
		else if (GAME.GetInstance().getSelectedCharacterInfo().nClassType == 2)
		{
			characterScale = new Vector3(0.59f, 0.59f, 0.59f);
		}

        // The final scale is a per-axis product. With this object at scale 1, each axis becomes
        // 0.59.
        _player.transform.localScale = new Vector3(gameObject.transform.localScale.x * characterScale.x, 
                                                 gameObject.transform.localScale.y * characterScale.y, 
                                                 gameObject.transform.localScale.z * characterScale.z);

		m_UIHomeAtor = _player.GetComponentInChildren<UIPawn>().UIPawnAtor;
		_player.GetComponent<SkinnedMeshRenderer>().castShadows = false;

		string strLight = string.Empty;
        if (GAME.GetInstance().getSelectedCharacterInfo().nClassType == 1)
            strLight = "UI/UI_CharacterLight";
		else if (GAME.GetInstance().getSelectedCharacterInfo().nClassType == 2)
			strLight = "UI/UI_CharacterLight2";

        // A class with no light path leaves m_kLightPrefab null, which skips the light setup.
        m_kLightPrefab = string.IsNullOrEmpty(strLight) ? null : (GameObject)ResManager.Instance.Load(strLight) as GameObject;
        if (m_kLightPrefab != null)
        {
            m_kLightPrefab.transform.parent = _player.transform;
            m_kLightPrefab.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        }

        // The light is shown only when the inventory window exists.
        bool bEnable = false;

        if(AnimateUI.GetInstance() != null && AnimateUI.GetInstance().Inventory != null)
            bEnable = true;

        // The model is parented here after the light is attached to it, so the light moves with
        // the model.
        _player.transform.parent = gameObject.transform;

        if (m_kLightPrefab != null)
            m_kLightPrefab.SetActive(bEnable);

        return _player;
    }

    public GameObject SpawnFriend(Friend friendData)
    {
        GameObject playerAccountCharacter = null;

        // Friend stats are built from the equipped item list of FriendInfoControl's friend data.
        APSTAT apStat = GAME.GetInstance().GetComponent<CharStatManager>().FriendApStat;
        DPSTAT dpStat = GAME.GetInstance().GetComponent<CharStatManager>().FriendDpStat;
        GAME.GetInstance().ItemMgr.SetItemOptionStat(apStat, dpStat, FriendInfoControl.GetInstance().FriendData.GetEquipItem(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP));

        // FriendSpawn also returns the friend's Pawn through _pawn.
        playerAccountCharacter = UIPawn.FriendSpawn(friendData, out _pawn);

        // The friend model is placed once at the parent's position. Update only follows _player,
        // so it does not track this model.
        playerAccountCharacter.transform.position = gameObject.transform.parent.position;
        playerAccountCharacter.transform.rotation = new Quaternion(gameObject.transform.rotation.x, gameObject.transform.rotation.y + 180,
                                                                   gameObject.transform.rotation.z, gameObject.transform.rotation.w);

        if (friendData.GetSelectFriend().nClassType == 1)
        {
            characterScale = new Vector3(0.59f, 0.59f, 0.59f);
        }
        else if (friendData.GetSelectFriend().nClassType == 2)
        {
            characterScale = new Vector3(0.59f, 0.59f, 0.59f);
        }

		playerAccountCharacter.transform.localScale = new Vector3(gameObject.transform.localScale.x * characterScale.x,
                                                                  gameObject.transform.localScale.y * characterScale.y,
                                                                  gameObject.transform.localScale.z * characterScale.z);

		playerAccountCharacter.GetComponent<SkinnedMeshRenderer>().castShadows = false;

        // Cleared first, so a class other than 1 or 2 leaves no light from an earlier spawn.
        m_kLightPrefab = null;
        if(friendData.GetSelectFriend().nClassType == 1)
        {
            GameObject lightResource = (GameObject)ResManager.Instance.Load("UI/UI_CharacterLight") as GameObject;
            lightResource.transform.parent = playerAccountCharacter.transform;
            m_kLightPrefab = lightResource;
        }
        else if(friendData.GetSelectFriend().nClassType == 2)
        {
            GameObject lightResource = (GameObject)ResManager.Instance.Load("UI/UI_CharacterLight2");
            lightResource.transform.parent = playerAccountCharacter.transform;
            m_kLightPrefab = lightResource;
        }
        
        playerAccountCharacter.transform.parent = gameObject.transform;

        // For a class other than 1 or 2 no light is loaded, so there is nothing to rotate here.
        if (m_kLightPrefab != null)
            m_kLightPrefab.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);

        return playerAccountCharacter;
    }

    /// <summary>
    /// Waits half a second, then activates the spawned account character.
    /// </summary>
    IEnumerator delayedPlayerEnable()
    {
        yield return new WaitForSeconds(0.5f);
        _player.SetActive(true);
    }

    void Update()
    {
        // Pins the account character to the parent's position every frame.
        if(_player != null)
        {
            _player.transform.position = gameObject.transform.parent.position;
        }
    }

    /// <summary>
    /// Does nothing until an account character has been spawned. Otherwise it passes the model's
    /// Controller and the weapon id to its Pawn.
    /// </summary>
    public void ChangeWeapon(int _iGodWeaponID)
    {
        if (_player != null)
            _player.GetComponent<Pawn>().ChangeWepaon(_player, _player.GetComponent<Controller>(), _iGodWeaponID);
    }
}
