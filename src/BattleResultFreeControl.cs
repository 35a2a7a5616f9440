/*
 * Drives the free-battle result screen. Start fills the labels, builds the result rank grids,
 * spawns the player's selected character hidden, stops the battle music for the result sound, and
 * locks the buttons while global matching is active. Confirm leaves the battle and rematch asks
 * NetClient for a new match. SetMyRank writes the player's own grade, place and points.
 */
using UnityEngine;

public class BattleResultFreeControl : MonoBehaviour
{
    public UILabel CloseTitle;
    public UILabel RematchingTitle;
    public UILabel RematchingPrice;
    public UILabel PlayerRank;
    public GameObject Ranking;
    public GameObject PlayerCharacter;
    public GameObject PlayerRankObject;

    void Start()
    {
        InitBattleResultFree();
    }

    public void InitBattleResultFree()
    {
        InitString();
        Ranking.GetComponent<BattleResultRankControl>().InitResultRank();
        PlayerCharacter.GetComponentInChildren<CharacterSpawn>().SpawnCharacter(GAME.GetInstance().accountInfo.nSelectedCharIndex, false);

        // 배틀 사운드 정지 
        BgmManager.GetInstance().stopBgm();

        SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_WIN", gameObject.transform);

        // The character is spawned first and then hidden; it only appears once showCharacter(true)
        // is called.
        showCharacter(false);

        checkGlobalMatching(NetClient.GetInstance().IsGlobalMatching());       
    }

    private void InitString()
    {
        CloseTitle.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_001");
        RematchingTitle.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_002");
        // The rematch price comes from a numeric constant, not from a UI string.
        RematchingPrice.text = Data.GetConstInt("DEF_PVP_FREEFORALL_PVPCOIN_CONSUME_VALUE").ToString();
    }

    /// <summary>
    /// Uses the first UIPawn found in the scene and fires its win or lose animator trigger.
    /// </summary>
    public void playPlayerAnim(bool bWin)
    {
        if (bWin)
        {
            FindObjectOfType<UIPawn>().gameObject.GetComponent<Animator>().SetTrigger("tWin");
        }
        else
        {
            FindObjectOfType<UIPawn>().gameObject.GetComponent<Animator>().SetTrigger("tLose");
        }
    }

    public void OnClickConfirm()
    {
        // Both buttons are disabled first, so further taps are ignored while leaving.
        SetBtnState(false);

        if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
        {
            NetClient.GetInstance().leaveScene();
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
        }
        else
        {
            // The tutorial path skips NetClient.leaveScene. Instead it sets HOME mode, frees
            // unused assets, clears the target scene name and buffs, then loads the Loading scene.
            GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;

            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            GAME.GetInstance().LoadSceneName = "";
            GAME.GetInstance().BuffListReset();
            Application.LoadLevel("Loading");
        }
    }

    public void OnClickReMatch()
    {
        SetBtnState(false);

        // When bNeedGMCCOpenHome is set, a rematch request becomes a normal exit.
        if (NetClient.GetInstance().bNeedGMCCOpenHome)
        {
            OnClickConfirm();
            return;
        }

        NetClient.GetInstance().reMatching();
    }

    public void showCharacter(bool bShow)
    {
        PlayerCharacter.SetActive(bShow);
    }

    public void SetBtnState(bool bEnable) 
    {
        CloseTitle.GetComponentInParent<UIButton>().isEnabled = bEnable;
        RematchingTitle.GetComponentInParent<UIButton>().isEnabled = bEnable;
    }

    public void SetMyRank(stMatchResult _kMatchResult, int iIndex)
	{
        // GetRankGrade returns a naming key at [0] and a sprite name at [1].
        System.Collections.Generic.List<string> rank = GAME.GetInstance().ItemMgr.GetRankGrade(_kMatchResult.ClassCode, GAME.GetInstance().nFreeBattleUserCnt);

        string[] arr = new string[] {
            Data.GetString_NAMING(rank[0])
            , Data.GetString_UI("STRING_UI_BATTLE_CLEAR_008", iIndex)
            , Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_HONOR_POINT") + " + " + _kMatchResult.HonorPoint
            , Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_NOW_SCORE") + " " + _kMatchResult.TotalHonorPoint
        };

        // The child labels are filled in hierarchy order from the four strings, so
        // PlayerRankObject must hold no more than four UILabels.
        UILabel[] kLabels = PlayerRankObject.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < kLabels.Length; i++)
        {
            kLabels[i].text = arr[i];
        }

        // The grade icon must be the third child of PlayerRankObject.
        UISprite kSprite = PlayerRankObject.transform.GetChild(2).GetComponent<UISprite>();
        kSprite.spriteName = rank[1];
    }

    /// <summary>
    /// While global matching runs, the buttons stay disabled and NetClient gets a callback that
    /// re-enables them through checkGlobalMatching(false).
    /// </summary>
    public void checkGlobalMatching(bool bGlobalMatching)
    {
        if (bGlobalMatching)
        {
            NetClient.GetInstance().ExitGlobalMatchingActionUI = () =>
            {
                checkGlobalMatching(false);
            };
        }

        SetBtnState(!bGlobalMatching);
    }
}
