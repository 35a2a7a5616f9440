/*
 * Builds a 28-cell attendance grid by cloning one template item and marks the days already
 * attended, with the newest mark animated. It then fills a localized description with the day
 * count and the reward names. Noticed stays false from InitAttandance until the window is closed.
 * Closing also sets the account's attendance count to -1 and destroys the window.
 */
using UnityEngine;

public class AttandanceControl : MonoBehaviour 
{
    public UILabel TitleLabel;
    public ItemSharedControl ItemOriginal;
    public UILabel DailyLabel;
    public ItemSharedControl DailyItem;
    public UILabel OverLabel;
    public ItemSharedControl OverItem;
    public UILabel DescriptionLabel;

    /// <summary>
    /// These are grid spacing values in local units. Y is negative so that each new row sits below
    /// the previous one.
    /// </summary>
    float   m_gridSizeX = 110;
    float   m_gridSizeY = -110;

    private ItemSharedControl[] m_items = new ItemSharedControl[28];

    public static bool Noticed = true;

    public void InitAttandance(int dayNumber)
    {
        Noticed = false;
        // make items
        m_items[0] = ItemOriginal;

        float x = m_items[0].transform.localPosition.x;
        float y = m_items[0].transform.localPosition.y;

        // Cell i goes to column i % 7 and row i / 7. For example, i = 9 gives column 2 and row 1,
        // which is x + 220 and y - 110.
        for (int i = 1; i < 28; i++)
        {
            GameObject item = GameObject.Instantiate(ItemOriginal.gameObject);

            int offX = i % 7;
            int offY = i / 7;

            m_items[i] = item.GetComponent<ItemSharedControl>();
            // Each clone shares the template's parent and copies its scale, so the grid keeps the
            // template's coordinate space.
            m_items[i].transform.parent = m_items[0].transform.parent;
            m_items[i].transform.localPosition = new Vector3(x + m_gridSizeX * offX, y + m_gridSizeY * offY, 0);
            m_items[i].transform.localScale = m_items[0].transform.localScale;
        }

        // localization
        InitString();

        string description = Data.GetString_UI("STRING_UI_DAILY_WINDOW_04");
        string reward = DailyItem.Name.text;
        

        // set attandance status
        if (dayNumber <= 28)
        {
            // For day 5, marks on cells 0 to 4 are turned on. Cell 4's mark then starts at alpha 0
            // and fades and scales in through its tweens.
            for (int i = 0; i < dayNumber; i++)
            {
                m_items[i].ExtraSprite1.gameObject.SetActive(true);
            }
            // fade _last one
            m_items[dayNumber - 1].ExtraSprite1.GetComponent<UISprite>().alpha = 0f;
            m_items[dayNumber - 1].ExtraSprite1.GetComponent<TweenAlpha>().enabled = true;
            m_items[dayNumber - 1].ExtraSprite1.GetComponent<TweenScale>().enabled = true;

            // A second reward name is appended only when the current day's cell has an Index above
            // zero.
            if (m_items[dayNumber - 1].Index > 0)
            { 
                reward += ", " + m_items[dayNumber - 1].Name.text;
            }
        }
        else
        {
            // Beyond 28 days, every mark is shown and none is animated.
            for (int i = 0; i < 28; i++)
            {
                m_items[i].ExtraSprite1.gameObject.SetActive(true);
            }
        }

        // include reward
        if (dayNumber >= 28)
        {
            // On day 28 and later, the over-attendance reward name is added as well.
            reward += ", " + OverItem.Name.text;
        }

        // The localized format string receives the day count as argument 0 and the comma-joined
        // reward names as argument 1.
        DescriptionLabel.text = string.Format(description, dayNumber, reward);

        GAME.GetInstance().NewMail = true;
    }

    void InitString()
    {
        TitleLabel.text = Data.GetString_UI("STRING_UI_DAILY_WINDOW_01");
        DailyLabel.text = Data.GetString_UI("STRING_UI_DAILY_WINDOW_02");
        OverLabel.text = Data.GetString_UI("STRING_UI_DAILY_WINDOW_03");
    }

    void OnClickClose()
    {
        Noticed = true;
        GAME.GetInstance().accountInfo.nAttendanceCount = -1;
        DestroyImmediate(gameObject);
    }
}
