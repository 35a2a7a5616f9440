/*
 * Each time an animation finishes, this swaps which of two button objects is active. Both finish
 * handlers read and flip the same flag, so they behave the same way and every call alternates the
 * state.
 */
using UnityEngine;

public class AnimationBtnToggle : MonoBehaviour
{
    public GameObject openButton;
    public GameObject closeButton;

    /// <summary>
    /// True means the close button is showing. The flag starts false, so the first finished
    /// animation shows the close button and sets it to true.
    /// </summary>
    private bool m_bTog;

    public bool ButtonTog
    {
        get { return m_bTog; }
        set { m_bTog = value; }
    }

    public void OnFinished_PointData()
    {

        if (m_bTog == true)
        {
            openButton.SetActive(true);
            closeButton.SetActive(false);

            m_bTog = false;
        }
        else if (m_bTog == false)
        {
            openButton.SetActive(false);
            closeButton.SetActive(true);

            m_bTog = true;
        }
    }


    public void OnFinished_SideFunc()
    {
        if (m_bTog == true)
        {
            openButton.SetActive(true);
            closeButton.SetActive(false);

            m_bTog = false;
        }
        else if (m_bTog == false)
        {
            openButton.SetActive(false);
            closeButton.SetActive(true);

            m_bTog = true;
        }
    }
}
