/*
 * Shows one past challenge in the battle history and lets the player start a revenge match from
 * it. InitCellInfo stores the challenger's account id and both ranks in fields, then styles the
 * row by result. A win hides the rank block; a loss shows the new rank, the rank change and the
 * revenge cost. OnClickRevenge reads that cost back from the displayed sprite name and label,
 * checks the player's points or cash, and records the opponent's name and ranks on ExpeditionMgr
 * and UINetManager. It then requests the match.
 */
using UnityEngine;
using CALRERO;

public class UI_LOMBattleHistoryCell : MonoBehaviour {
    public UILabel ResultLable;
    public UISprite ResultMark;
    public UILabel Level;
    public UILabel Name;
    public UILabel CurrentRank;
    public UILabel ChangeRank;
    public UILabel TicketValue;
    public UISprite TicketIcon;
    public UILabel RevengeBtnLabel;
    public GameObject RankObj;

    private int challengerrank;
    private int myrank;
    private long targetaid;
    private int nCid;

    public void InitCellInfo(int Win, int level, long aid, string name, int beforerank, int currentrank, int playcount, int playlimit, int enemyrank)
    {
        RevengeBtnLabel.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_REVENGE");
        targetaid = aid;
        challengerrank = enemyrank;
        myrank = currentrank;
        Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + level.ToString();
        Name.text = name;
        if (Win == 1)
        {
            ResultMark.spriteName = "raid_mark_clear";
            ResultLable.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_WIN");
            ResultLable.color = new Color(30f/255f, 1f, 0);
            RankObj.SetActive(false);
        }
        else
        {
            ResultMark.spriteName = "raid_fail_mark";
            ResultLable.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_LOSE");
            ResultLable.color = new Color(1f, 0, 0);
            RankObj.SetActive(true);
            CurrentRank.text = currentrank.ToString() + Data.GetString_UI("STRING_UI_BATTLE_RANKING_RANK_SHORT");
            // The change is current rank minus rank before, so moving from rank 12 to rank 15
            // shows 3.
            ChangeRank.text = (currentrank-beforerank).ToString();
            // Once today's plays reach the limit, a revenge costs rubies instead of the entry
            // ticket. OnClickRevenge later tests the ruby sprite name set here to choose the
            // currency.
            if (playcount >= playlimit)
            {
                TicketIcon.spriteName = "icon_ruby_mini";
                TicketValue.text = Data.GetConstInt("DEF_BATTLE_RANKING_EX_TRY_RUBY").ToString();
            }
            else
            {
                TicketValue.text = Data.GetConstInt("DEF_BATTLE_RANKING_ENTER_COST").ToString();
                // The button shows plays left over the limit; playcount 2 and playlimit 5 give "(
                // 3/5 )".
                RevengeBtnLabel.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_REVENGE") + "( " + (playlimit - playcount).ToString() + "/" + playlimit.ToString() + " )";
            }
        }
    }
    public void OnClickRevenge()
    {
        // The cost is parsed back from TicketValue.text, so that label must hold only the integer
        // written by InitCellInfo.
        if (TicketIcon.spriteName != "icon_ruby_mini" && GAME.GetInstance().accountInfo.nPvpPoint < int.Parse(TicketValue.text))
        {
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_NEEDMORTICKET"), UI_ID.SHOP_TICKET);
            return;
        }
        if (TicketIcon.spriteName == "icon_ruby_mini" && GAME.GetInstance().accountInfo.nCash < int.Parse(TicketValue.text))
        {
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_PVP_GLADIATOR_NEEDRUBY"), UI_ID.SHOP_RUBY);
            return;
        }
        // The opponent's name and the two ranks cached by InitCellInfo go onto the shared managers
        // before the start request is sent.
        ExpeditionMgr.GetInstance().EnemyName = Name.text;
        UINetManager.GetInstance().strFriendName = Name.text;
        ExpeditionMgr.GetInstance().bNeedShowVisit = true;
        ExpeditionMgr.GetInstance().LOMEnemyRanking = challengerrank;
        ExpeditionMgr.GetInstance().LOMMyRanking = myrank;
        // The last argument to RequestLOMStart is 1 for a ruby-paid try and 0 for a ticket-paid
        // one.
        if (TicketIcon.spriteName == "icon_ruby_mini")
        {
            UINetManager.GetInstance().RequestLOMStart(GAME.GetInstance().accountInfo.accountID, targetaid, 1);
        }
        else
        {
            UINetManager.GetInstance().RequestLOMStart(GAME.GetInstance().accountInfo.accountID, targetaid, 0);
        }
    }
}
