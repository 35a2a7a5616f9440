/*
 * Builds the result screen after a 1vs1-style battle and handles its buttons. One of three init
 * methods runs per result. InitResult1vs1 branches on the play sub mode (ranked or bot 1vs1,
 * friend, ruby), InitLOMResult serves the ranking mode against AI, and InitGuildWarResult serves
 * guild war. Each activates a panel, points the back button at that panel's close button, plays a
 * win or lose sound and fills labels, often through SetWinLose and InitString. The click handlers
 * disable buttons through SetBtnState before asking NetClient to leave, visit or rematch, and
 * checkGlobalMatching keeps buttons disabled while global matching lasts.
 */
using UnityEngine;
using dataTable;
using System.Text;
using static Protocol;
using CALRERO;
using System.Collections.Generic;

public class BattleResult1vs1Control : MonoBehaviour
{
    public UILabel ResultTitle;
    public UILabel PointTitle;
    public UILabel Point;
    public UILabel VsPlayerPoint;
    public UILabel CurrentPoint;
    public UILabel VsPlayerCurPoint;
    public UILabel RubyTitle;
    public UILabel Ruby;
    public UILabel VsAIRank;
    public UILabel Rank;
    public UILabel Price;
    public UILabel VsPlayerGradeUp;
    public UILabel VsPlayerPrice;
    public UILabel RankType;
    public UILabel VsAIRankSmall;
    public UISprite UpDownIcon;
    public UISprite LoseBG;
    public UILabel rematchPriceLabel;
    public UISprite RubySpr;
    public UISprite loseSpr;
    public UISprite VsPlayerGrade;
    public UISprite RankIcon;
    public UIButton VsPlayerCloseBtn;
    public UIButton VsAICloseBtn;
    public UIButton VsRubyCloseBtn;
    public UIButton VsFriendCloseBtn;
    public UIButton VsPlayerEnemyInfoBtn;
    public UIButton VsAIEnemyInfoBtn;
    public UIButton VsFriendInfoBtn;
    public UIButton VsPlayerRematchBtn;
    public UIButton VsFriendRematchBtn;
    public GameObject BtnGroup1;
    public GameObject BtnGroup2;
    public GameObject VsPlayer;
    public GameObject VsAI;
    public GameObject TextGroup;
    public GameObject RubyResult;
    public UILabel ResultRubyLabel;
    public GameObject PVPResult;
    public GameObject PVPResultBtnGroup;
    public BackButtonHandler BackBtnHandler;    
    
    /// <summary>
    /// Grade and tier of the new total, written by SetGrade and read by SetGradeUp, so SetGrade has
    /// to run first.
    /// </summary>
    private int m_nGrade = 0;
    private int m_nGradeLevel = 0;

    #region 1vs1
    /// <summary>
    /// nResult is read as 1 for a win, 0 for a loss and 101 for a draw. The opponent's AID is
    /// stored as FriendAID here, which gives the info button a visit target.
    /// </summary>
    public void InitResult1vs1(int nResult, int straightWinCnt, int straightLoseCnt, int rankPoint, int totalRankPoint, int beforetotalRankPoint, long rubby, int honorPoint,long enemyAID)
    { 
        // Only a loss shows the lose background; a draw hides it like a win.
        if (nResult == 0) LoseBG.enabled = true;
        else LoseBG.enabled = false;
        UINetManager.GetInstance().FriendAID = (uint)NetClient.GetInstance().otherPlayerAID;
        StringBuilder builder = new StringBuilder(string.Empty);

        //1:1 or 1:1 연습 구분
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            VsPlayer.SetActive(true);
            BackBtnHandler.BackButton = VsPlayerCloseBtn;
            SetWinLose(nResult, straightWinCnt, straightLoseCnt);
            //포인트
            builder.Append(Data.GetString_UI("STRING_UI_1VS1REAL_POINT"));
            // Win points get a gold tag and an explicit plus; loss points get a blue tag and keep
            // the value's own sign. So 15 on a win gives "[FFD200]+15[-]" and -12 on a loss gives
            // "[00D2FF]-12[-]"; a draw appends no opening tag.
            if(nResult == 1)
            {
                builder.Append("[FFD200]");
                builder.Append("+");
            }
            else if(nResult == 0)
            {
                builder.Append("[00D2FF]");
            }
            builder.Append(rankPoint);
            builder.Append("[-]");
            
            VsPlayerPoint.text = builder.ToString();

            // Rebuilds the builder into the running total, such as "( <label> 1250 )". When
            // nResult is 101 the builder is not cleared, so the assignment after this block gives
            // VsPlayerCurPoint the same point text.
            if(nResult != 101)
            {
                builder.Remove(0, builder.Length);
                builder.Append("( ");
                builder.Append(Data.GetString_UI("STRING_UI_BATTLE_CLEAR_007"));
                builder.Append(" ");
                builder.Append(totalRankPoint);
                builder.Append(" )");

                VsPlayerCurPoint.text = builder.ToString();
            }
            VsPlayerCurPoint.text = builder.ToString();
            // SetGrade must come before SetGradeUp, since it stores the grade of the new total
            // that the previous total is compared against.
            SetGrade(totalRankPoint);

            SetGradeUp(beforetotalRankPoint);

            //1vs1AI 연습이나 무승부일 경우 상세정보 보기 버튼 UI 없애기
            if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT || nResult == 101)
            {
                VsPlayerEnemyInfoBtn.gameObject.SetActive(false);
            }

            //도전권 횟수가 0일 경우 재도전 버튼 비활성화
            if(GAME.GetInstance().accountInfo.GetPvpCurPlayCount(PLAY_SUB_MODE.BATTLE_1VS1,1)==0)
            {
                VsPlayerRematchBtn.isEnabled = false;
            }
            
        }
        else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FRIEND)
        {
            BtnGroup1.SetActive(true);
            TextGroup.SetActive(true);
            BackBtnHandler.BackButton = VsFriendCloseBtn;
            SetWinLose(nResult, straightWinCnt, straightLoseCnt);
            // Friend results reuse the shared labels: rank points in Point, the ruby amount in
            // Ruby, the honor point line in Rank and the running total in CurrentPoint.
            builder.Append("+");
            builder.Append(rankPoint);
            
            Point.text = builder.ToString();
            Ruby.text = rubby.ToString();

            builder.Remove(0, builder.Length);
            builder.Append(Data.GetString_UI("STRING_UI_FRIEND_LABEL_012"));
            builder.Append("+");
            builder.Append(honorPoint);

            Rank.text = builder.ToString();

            builder.Remove(0, builder.Length);
            builder.Append("( ");
            builder.Append(Data.GetString_UI("STRING_UI_BATTLE_CLEAR_007"));
            builder.Append(" ");
            builder.Append(totalRankPoint);
            builder.Append(" )");

            CurrentPoint.text = builder.ToString();
        }
        //1VS1 도전자 의 루비대결의 경우
        else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_RUBY)
        {
            // Ruby battles hide the 1vs1 panel and set the title directly instead of calling
            // SetWinLose, so BGM is stopped here rather than there.
            VsPlayer.SetActive(false);
            BtnGroup2.SetActive(true);
            RubyResult.SetActive(true);
            BackBtnHandler.BackButton = VsRubyCloseBtn;
            BgmManager.GetInstance().stopBgm();
            if(nResult == 1)
            {
                SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_WIN", gameObject.transform);
                ResultTitle.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_004");
                // A win puts "+" and a space before the amount, while a loss shows the amount with
                // no sign; 500 won gives "+500 <cash name>".
                ResultRubyLabel.text = "+" + rubby + " " + Data.GetString_NAMING("STRING_NAMING_CASH");
                RubySpr.enabled = true;
                loseSpr.enabled = false;
            }
            else if(nResult == 0)
            {
                SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_LOSE", gameObject.transform);
                ResultTitle.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_005");
                ResultRubyLabel.text = rubby + Data.GetString_NAMING("STRING_NAMING_CASH");
                RubySpr.enabled = false;
                loseSpr.enabled = true;
            }
            else if(nResult == 101)
            {
                // A draw leaves ResultRubyLabel unchanged and shows the lose sprite.
                SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_LOSE", gameObject.transform);
                ResultTitle.text = Data.GetString_UI("STRING_UI_REALPVP_DRAW");
                RubySpr.enabled = false;
                loseSpr.enabled = true;
            }
        }


        // While global matching is active the buttons stay disabled; the callback registered there
        // re-enables them when NetClient invokes it.
        checkGlobalMatching(NetClient.GetInstance().IsGlobalMatching());

        // Captions are set last and chosen by the same play sub mode.
        this.InitString();
    }

    #endregion 1vs1

    #region 1vs1 AI
    /// <summary>
    /// Rank numbers fall as the player climbs, so a smaller nexrank is an improvement.
    /// </summary>
    public void InitLOMResult(int nGetExp, int currentrank, int nexrank)
    {
        VsAI.SetActive(true);
        BackBtnHandler.BackButton = VsAICloseBtn;
        VsAIRank.text = nexrank + Data.GetString_UI("STRING_UI_BATTLE_RANKING_RANK_SHORT");
        ResultTitle.pivot = UIWidget.Pivot.Bottom;
        ResultTitle.fontSize = 95;
        int nGapRank = 0;
        
        // Example: going from 10 to 14 shows 4 with the default icon, while going from 10 to 7
        // shows 3 with the point_up sprite.
        if (nexrank > currentrank)  // 순위가 낮아진 경우
        {
            nGapRank = nexrank - currentrank;
            VsAIRankSmall.text = nGapRank.ToString();
        }
        else if (nexrank < currentrank) // 순위가 높아진 경우 
        {
            nGapRank = currentrank - nexrank;
            UpDownIcon.spriteName = "point_up";
            VsAIRankSmall.color = new Color(1.0f, 30.0f/255.0f, 0, 1.0f);
            VsAIRankSmall.text = nGapRank.ToString();
        }   
        else    // 순위가 변하지 않은 경우
        {
            // With no change the icon is hidden and the rank label moves 50 units right.
            UpDownIcon.enabled = false;
            VsAIRank.transform.localPosition = new Vector3(VsAIRank.transform.localPosition.x + 50.0f, VsAIRank.transform.localPosition.y, VsAIRank.transform.localPosition.z);
        }
        
        // 역정복전 키 미션 클리어 여부를 MissionChecker로부터 얻어온다.
        bool isKeyMission = GAME.GetInstance().GetComponent<MissionChecker>().LOMClear;

        // Title and gap colors are set here for both outcomes, replacing the color set for a rank
        // rise above. Components are divided by 255 because Color takes values from 0 to 1.
        if (isKeyMission == true)
        {
            ResultTitle.color = new Color(255.0f/255.0f, 210.0f / 255.0f, 60.0f / 255.0f, 255.0f / 255.0f);
            this.VsAIRankSmall.color = new Color(255.0f / 255.0f, 210.0f / 255.0f, 60.0f / 255.0f, 255.0f / 255.0f);
        }
        else
        {
            ResultTitle.color = new Color(155.0f/255.0f, 0, 0, 255.0f/255.0f);
            this.VsAIRankSmall.color = new Color(155.0f / 255.0f, 0, 0, 255.0f / 255.0f);
        }
       
        // The key mission outcome, not the rank change, decides win or lose; zero streak counts
        // give the plain win or lose text.
        SetWinLose(isKeyMission == true ? 1 : 0, 0, 0);
        InitString();

        // The enemy info button stays only when ExpeditionMgr requests a visit.
        if(!ExpeditionMgr.GetInstance().bNeedShowVisit)
        {
            VsAIEnemyInfoBtn.gameObject.SetActive(false);
        }
    }
    #endregion 1vs1 AI

    #region guild War
    /// <summary>
    /// Guild war reuses the friend panel's button and text groups.
    /// </summary>
    public void InitGuildWarResult(bool bResult, int winLoseCount, int rankPoint, int guildExp)
    {
        LoseBG.enabled = !bResult;

        BtnGroup1.SetActive(true);
        TextGroup.SetActive(true);
        BackBtnHandler.BackButton = VsFriendCloseBtn;
        // InitString runs before the labels are filled. In BATTLE_GUILD_TEAM mode, the Ruby text
        // it sets is overwritten by the guild exp below, while its color stays.
        InitString();

        BgmManager.GetInstance().stopBgm();
        if (bResult == true)
        {
            SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_WIN", gameObject.transform);
            // 승 패 처리
            if (winLoseCount == 1)
            {
                ResultTitle.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_004");
            }
            else
            {
                // Any count other than 1 uses the streak format, so 3 gives "3 <label 014>".
                ResultTitle.text = string.Format("{0} {1}", winLoseCount, Data.GetString_UI("STRING_UI_BATTLE_LABEL_014"));
            }
        }
        else
        {
            // 승 패 처리
            SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_LOSE", gameObject.transform);
            ResultTitle.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_005");
        }

        // 버튼 처리
        VsFriendCloseBtn.gameObject.transform.localPosition = new Vector3(455.0f, -270.0f);
        // Close moves to a fixed position and the friend info and rematch buttons are hidden,
        // leaving close as the only action.
        VsFriendInfoBtn.gameObject.SetActive(false);
        VsFriendRematchBtn.gameObject.SetActive(false);

        StringBuilder builder = new StringBuilder();

        // Only positive points get a plus: 20 shows "+20", 0 shows "0" and -5 shows "-5".
        if (rankPoint > 0)
        {
            builder.Append("+");
        }
        builder.Append(rankPoint);

        Point.text = builder.ToString();

        CurrentPoint.enabled = false;

        // The Ruby label carries guild exp here, always prefixed with a plus.
        Ruby.text = "+" + guildExp.ToString();
    }
    
    #endregion guild War
    #region 1vs1 Common

    /// <summary>
    /// Buttons are disabled before leaving, so further clicks on this panel do nothing while the
    /// scene changes.
    /// </summary>
    public void OnclickClose()
    {
        SetBtnState(false);
        NetClient.GetInstance().leaveScene();
    }

    public void OnClickOtherPlayerInfo()
    {
        SetBtnState(false);
        // In LOAD_OF_MASTER mode the visit target comes from MissionChecker, replacing the AID
        // stored by InitResult1vs1.
        if (GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER)
        {
            UINetManager.GetInstance().FriendAID = (uint)GAME.GetInstance().GetComponent<MissionChecker>().LOMTargetAID;
        }
        
        // Global matches use their own visit call, and the flag is cleared after it.
        if (NetClient.GetInstance().bPlayedByGlobalMatching == true)
        {
            NetClient.GetInstance().leaveSceneAndVisitGlobalEnemy();
            NetClient.GetInstance().bPlayedByGlobalMatching = false;
        }
        else
        {
            NetClient.GetInstance().leaveSceneAndVisitEnemy();
        }
    }
    
    public void OnClickRematch()
    {
        SetBtnState(false);
        
        if (NetClient.GetInstance().bNeedGMCCOpenHome == true)    // 원정 대전 완료 후 맵이 변경된 적이 있으면 홈으로 간다.
        {
            OnclickClose();
            return;
        }
        
        // Otherwise NetClient starts a new match; the buttons stay disabled from the call above.
        NetClient.GetInstance().reMatching();
    }

    /// <summary>
    /// Only the first active group is changed, checked in the order BtnGroup1, BtnGroup2, VsPlayer,
    /// VsAI. When enabling, the info button found by object name stays disabled during global
    /// matching.
    /// </summary>
    public void SetBtnState(bool bEnable)
    {
        if (BtnGroup1.activeSelf)
        {
            UIButton[] btn = BtnGroup1.GetComponentsInChildren<UIButton>();
            for(int i=0; i<btn.Length; i++)
            {
                btn[i].isEnabled = bEnable;
            }
        }
        else if (BtnGroup2.activeSelf)
        {
            UIButton[] btn = BtnGroup2.GetComponentsInChildren<UIButton>();
            for (int i = 0; i < btn.Length; i++)
            {
                btn[i].isEnabled = bEnable;
                if (bEnable == true && btn[i].gameObject.name == "OtherPlayerInfoBtn" && NetClient.GetInstance().IsGlobalMatching() == true)
                {
                    btn[i].isEnabled = false;
                }
            }
        }
        else if (VsPlayer.activeSelf)
        {
            UIButton[] btn = VsPlayer.GetComponentsInChildren<UIButton>();
            for (int i = 0; i < btn.Length; i++)
            {
                btn[i].isEnabled = bEnable;

                // The match is by exact object name: EnemyInfoBtn here and OtherPlayerInfoBtn in
                // BtnGroup2, so a renamed button would be enabled during global matching.
                if (bEnable == true && btn[i].gameObject.name == "EnemyInfoBtn" && NetClient.GetInstance().IsGlobalMatching() == true)
                {
                    btn[i].isEnabled = false;
                }
            }
        }
        else if (VsAI.activeSelf)
        {
            UIButton[] btn = VsAI.GetComponentsInChildren<UIButton>();
            for (int i = 0; i < btn.Length; i++)
            {
                btn[i].isEnabled = bEnable;
            }
        }
    }
    #endregion 1vs1 Common

    /// <summary>
    /// Sub modes are checked before playMode, so the LOAD_OF_MASTER captions apply only when none
    /// of the listed sub modes match.
    /// </summary>
    private void InitString()
    {
        //1:1 or 1:1 연습 구분
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            this.VsPlayerCloseBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_001");
            this.VsPlayerEnemyInfoBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_003");
            this.VsPlayerRematchBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_002");
            // The price label shows the constant DEF_PVP_FREEFORALL_PVPCOIN_CONSUME_VALUE.
            VsPlayerPrice.text = Data.GetConstInt("DEF_PVP_FREEFORALL_PVPCOIN_CONSUME_VALUE").ToString();
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            this.VsFriendCloseBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_001");
            this.PointTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_RESULT_POINT");
            this.RubyTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_RESULT_GET_POINT");
            this.Ruby.text = "+";
            this.Ruby.color = new Color(240.0f/255.0f, 220.0f/255.0f, 200.0f/255.0f);
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_RUBY)
        {
            this.VsRubyCloseBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_001");
        }
        else if (GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER)
        {
            this.VsAICloseBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_OUT");
            this.VsAIEnemyInfoBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_ENEMY_INFO");
        }
    }

    /// <summary>
    /// Builds the title from the result and streak counts: a win with nWinCnt 3 gives "3" plus
    /// label 014, and a loss with nLoseCnt of 1 or less gives the plain loss text. A draw gets text
    /// only in BATTLE_1VS1; any other result, or a draw in another mode, leaves the title empty.
    /// </summary>
    private void SetWinLose(int nResult, int nWinCnt, int nLoseCnt)
    {
        StringBuilder builder = new StringBuilder();

        BgmManager.GetInstance().stopBgm();
        // 승 패 처리
        if (nResult == 1)
        {

            SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_WIN", gameObject.transform);
            if (nWinCnt <= 1)
            {
                builder.Append(Data.GetString_UI("STRING_UI_BATTLE_CLEAR_004"));                
           }
            else if (nWinCnt > 1)
            {
                builder.Append(nWinCnt).Append(Data.GetString_UI("STRING_UI_BATTLE_LABEL_014"));                
            }
        }
        else if (nResult == 0)
        {
            SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_LOSE", gameObject.transform);
            if (nLoseCnt <= 1)
            {
               builder.Append(Data.GetString_UI("STRING_UI_BATTLE_CLEAR_005"));
            }
            else if (nLoseCnt > 1)
            {
                builder.Append(nLoseCnt).Append(Data.GetString_UI("STRING_UI_BATTLE_LABEL_015")); //연패
            }

        }
        else if (nResult == 101 && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1)
        {
            SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_LOSE", gameObject.transform);
            builder.Append(Data.GetString_UI("STRING_UI_REALPVP_DRAW"));
        }

        ResultTitle.text = builder.ToString();
    }

    /// <summary>
    /// Walks grade rows with keys 1 to Count, so keys must run from 1 without gaps or the indexer
    /// throws. The first row whose inclusive StartPoint..EndPoint range holds the total wins; with
    /// rows 0-999 and 1000-1999, a total of 1000 picks the second. If no row matches, the label,
    /// icon and grade fields keep their previous values.
    /// </summary>
    private void SetGrade(int nTotalPoint)
    {
        Dictionary<int, List<string>> BATTLE_grade_Dic = Data.GetInstance().BATTLE_1VS1_GRADE_Dic;
        for (int i = 1; i < BATTLE_grade_Dic.Count + 1; i++)
        {
            int nStartPoint = int.Parse(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.StartPoint]);
            int nEndPoint = int.Parse(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.EndPoint]);
            if (nStartPoint <= nTotalPoint && nEndPoint >= nTotalPoint)
            {
                RankType.text = Data.GetString_NAMING(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.TierGroupNamingId]);
                m_nGrade = int.Parse(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.Grade]);
                m_nGradeLevel = int.Parse(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.Tier]);

                // 등급 이미지 처리
                StringBuilder strB = new StringBuilder();
                strB.Append("ICN_BATTLE_00");
                // Grades map to icons as BRONZE 1, SILVER 6, GOLD 7 and PREMIUM 8, so GOLD gives
                // "ICN_BATTLE_007"; any other grade leaves only the prefix.
                if (m_nGrade == (int)dataTable.Battle_1VS1.PVP_RANK_GRADE.BRONZE)
                {
                    strB.Append("1");
                }
                else if (m_nGrade == (int)dataTable.Battle_1VS1.PVP_RANK_GRADE.SILVER)
                {
                    strB.Append("6");
                }
                else if (m_nGrade == (int)dataTable.Battle_1VS1.PVP_RANK_GRADE.GOLD)
                {
                    strB.Append("7");
                }
                else if (m_nGrade == (int)dataTable.Battle_1VS1.PVP_RANK_GRADE.PREMIUM)
                {
                    strB.Append("8");
                }

                RankIcon.spriteName = strB.ToString();

                break;
            }
        }
    }

    /// <summary>
    /// Finds the grade row for the previous total and compares it with the fields SetGrade stored.
    /// A higher grade number now than before counts as promotion and a lower one as demotion;
    /// within the same grade, the tier decides the same way. Example: grade 1 tier 3 before and
    /// grade 2 now gives the grade-up text.
    /// </summary>
    private void SetGradeUp(int nBeforeTotalPoint)
    {
        Dictionary<int, List<string>> BATTLE_grade_Dic = Data.GetInstance().BATTLE_1VS1_GRADE_Dic;
        for (int i = 1; i < BATTLE_grade_Dic.Count + 1; i++)
        {
            int nStartPoint = int.Parse(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.StartPoint]);
            int nEndPoint = int.Parse(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.EndPoint]);
            if (nStartPoint <= nBeforeTotalPoint && nEndPoint >= nBeforeTotalPoint)
            {
                int nGrade = int.Parse(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.Grade]);
                int nGradeLevel = int.Parse(BATTLE_grade_Dic[i][(int)dataTable.Battle_1VS1_GradeCSV.Tier]);
                if (nGrade < m_nGrade)              //승급
                {
                    VsPlayerGradeUp.text = Data.GetString_UI("STRING_UI_BATTLE_GRADEUP");
                }
                else if (nGrade > m_nGrade)         //강등
                {
                    VsPlayerGradeUp.text = Data.GetString_UI("STRING_UI_BATTLE_DEMOTION");
                }
                else if (nGrade == m_nGrade)
                {
                    if (nGradeLevel < m_nGradeLevel)
                    {
                        VsPlayerGradeUp.text = Data.GetString_UI("STRING_UI_BATTLE_GRADEUP");
                    }
                    else if (nGradeLevel > m_nGradeLevel)
                    {
                        VsPlayerGradeUp.text = Data.GetString_UI("STRING_UI_BATTLE_DEMOTION");
                    }
                    else
                    {
                        // Same grade and tier: the label stays hidden.
                        break;
                    }
                }

                // The text is shown and scaled in with a bounce tween.
                VsPlayerGradeUp.enabled = true;
                VsPlayerGradeUp.GetComponent<TweenScale>().method = UITweener.Method.BounceIn;
                VsPlayerGradeUp.GetComponent<TweenScale>().PlayForward();
                break;
            }
        }
    }

    /// <summary>
    /// Passing true disables the buttons now and registers a NetClient callback that calls this
    /// method with false, which enables them again.
    /// </summary>
    public void checkGlobalMatching(bool bGlobalMatching )
    {
        if(bGlobalMatching == true)
        {
            NetClient.GetInstance().ExitGlobalMatchingActionUI = () =>
            {
                checkGlobalMatching(false);
            };
        }
        
        SetBtnState(!bGlobalMatching);
    }

    /// <summary>
    /// Goes through SetBtnState, so an info button still stays disabled while global matching is
    /// active.
    /// </summary>
    public void EnableExitAndPlaerInfoBtn()
    {
        SetBtnState(true);
    }
}
