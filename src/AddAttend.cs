/*
 * Shows a popup that sells extra daily attendance check-ins for rubies. InitAddAttend must run
 * first: it works out how many check-ins can be bought, writes that count into the labels, and
 * disables the buy buttons when the count is 0. The two click handlers then send a purchase
 * request to the server, for one check-in or for the whole computed count.
 */
using UnityEngine;

/*
 * 
 *  출석 추가 UI(TweenGroup)
 * 
 */
internal class AddAttend : MonoBehaviour 
{
    /// <summary>
    /// Number of check-ins the bulk button buys. It is set only by InitString and read by
    /// OnClickAllAddAttend.
    /// </summary>
    private int m_iAddCnt = 0;

	public void InitAddAttend()
	{
        InitString();
	}

    void InitString()
    {
        // 추가 가능 횟수가 1일 최대치보다 큰 경우
        m_iAddCnt = GAME.GetInstance().nDailyMaxAddCnt - GAME.GetInstance().nDailyAddCnt;
        // Keeps the smaller of the purchases still allowed today and nDailyLimit. For example, max
        // 5 with 2 used gives 3, and a limit of 2 cuts that to 2.
        m_iAddCnt = GAME.GetInstance().nDailyLimit > m_iAddCnt ? m_iAddCnt : GAME.GetInstance().nDailyLimit;
        // 아직 남은 출석체크 횟수를 채울 수 없는 경우
        int leftAttndCnt = GAME.GetInstance().m_kEventDailyList["count_list"].Count - GAME.GetInstance().nDailyCheckCount;
        // Also caps the count at the slots left in "count_list". For example, 10 entries with 9
        // already checked gives 1.
        if (leftAttndCnt < m_iAddCnt)
            m_iAddCnt = leftAttndCnt;

        // UI Text 붙이기
        string[] strs = {
                        Data.GetString_UI("STRING_UI_EVENT_DAILYADD_TITLE"),
                        Data.GetString_UI("STRING_UI_EVENT_DAILYADD_TOOLTIP", m_iAddCnt), 
                        Data.GetString_UI("STRING_UI_EVENT_DAILYADD_ADD"),
                        GAME.GetInstance().nDailyNeedRubyCnt.ToString(),
                        Data.GetString_UI("STRING_UI_EVENT_DAILYADD_BUTTON_001", m_iAddCnt),
                        (GAME.GetInstance().nDailyNeedRubyCnt * m_iAddCnt).ToString()
                        };
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        // Each label gets the string at its own index, in the order GetComponentsInChildren
        // returns them. The child hierarchy order therefore decides which text lands on which
        // label.
        for (int i = 0; i < labels.Length; i++ )
            labels[i].text = strs[i];
        if (m_iAddCnt == 0)
        {
            // Labels 2 and 4 carry the captions of the single and bulk buy buttons, so their
            // parent UIButtons are the ones disabled.
            labels[2].GetComponentInParent<UIButton>().isEnabled = false;
            labels[4].GetComponentInParent<UIButton>().isEnabled = false;
        }
    }

    // [ 개별등록 ] 버튼을 눌렀을 때
    public void OnClickAddAttend()
    {
        UINetManager.GetInstance().OnRequestEventDailyCntBuy(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, 1);
    }

    // [ 일괄등록 ] 버튼을 눌렀을 때
    public void OnClickAllAddAttend()
    {
        // Uses the count computed in InitString, so the bulk purchase never asks for more than the
        // caps shown on screen.
        UINetManager.GetInstance().OnRequestEventDailyCntBuy(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_iAddCnt);
    }

	public void OnClickClose()
	{
		Destroy(gameObject);
	}
}
