/*
 * Lets the player tap the UI character to open the armor window and drag to spin it. Taps and
 * presses count only when a ray from UICharacterCamera hits a collider carrying this object's tag.
 * Each press event toggles the pressed state. While pressed, Update rotates the first child around
 * its local z axis based on horizontal pointer movement.
 */
using UnityEngine;

public class CharacterTouch : MonoBehaviour {
    public bool TouchToggle
    {
        get { return m_bTog; }
        set { m_bTog = value; }
    }

    /// <summary>
    /// When ClickPass is true, taps are ignored.
    /// </summary>
    bool m_bClickPass;
    bool m_bPress;

    bool m_bStartPress;

    Vector2 m_vecTouchStart = Vector2.zero;
    Vector2 m_vecPreTouch = Vector2.zero;
    bool    m_bTog = true;

    public bool ClickPass
    {
        set { m_bClickPass = value; }
    }

    void OnClick()
    {
        if (m_bClickPass == false)
        {
            RaycastHit hit;

            Ray ray = GameObject.Find("UICharacterCamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Physics.Raycast(ray, out hit);
            
            if (hit.collider != null && hit.collider.gameObject.tag == gameObject.tag && AnimateUI.GetInstance().CanOpenInven())
            {
                AnimateUI.GetInstance().OpenArmorWindow();
            }
        }
    }

    void OnPress()
    {
        if (m_bPress == false)
        {
            RaycastHit hit;

            Ray ray = GameObject.Find("UICharacterCamera").GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Physics.Raycast(ray, out hit);

            if (hit.collider != null && hit.collider.gameObject.tag == gameObject.tag)
            {
                m_vecTouchStart = Input.mousePosition.ToVector2();

                m_bPress = true;
            }
        }
        else if (m_bPress == true)
        {
            // A second press event ends the drag and resets the first-frame flag for the next
            // drag.
            m_bPress = false;
            m_bStartPress = false;
        }
    }

    void Update()
    {
        if (m_bPress == true)
        {
            Vector2 handlerDir = Vector2.zero;

            // The first frame measures movement from the touch start, and later frames measure
            // from the previous frame.
            if (m_bStartPress == false)
            {
                handlerDir = Input.mousePosition.ToVector2() - m_vecTouchStart;
                m_bStartPress = true;
            }
            else if (m_bStartPress == true)
            {
                handlerDir = Input.mousePosition.ToVector2() - m_vecPreTouch;
            }

            // The angle is -dx * deltaTime * 20 degrees. For example, a 30-pixel move in a
            // 1/60-second frame turns the child by 10 degrees.
            gameObject.transform.GetChild(0).Rotate(new Vector3(0f, 0f, 1f), -(handlerDir.x * (Time.deltaTime * 20f)));

            m_vecPreTouch = Input.mousePosition.ToVector2();
        }
    }

    public void ReturnOriRotation()
    {
        // Replaces whatever rotation dragging produced with a fixed LookRotation toward (0, 270,
        // 0).
        gameObject.transform.GetChild(0).localRotation = Quaternion.LookRotation(new Vector3(0f, 270f, 0f));
    }
}
