/*
 * Shows a speech-bubble guide. StartGuideEffect sets the label text and starts one looping sprite
 * animation. HideObject stops that loop and switches the whole object off.
 */
using UnityEngine;
using System.Collections;

class GuideEffect : MonoBehaviour
{
    public UILabel m_kText;
    public GameObject m_kSprite;
    private Coroutine m_kCouroutine = null;
    public void StartGuideEffect()
    {
		m_kText.text = Data.GetString_MSG("STRING_MSG_GUIDEEFFECT_SPEECHBUBBLE_001");

        m_kSprite.SetActive(false);
		// The null check stops a repeat call from starting a second loop; HideObject clears it so
		// the loop can start again.
		if (m_kCouroutine == null)
			m_kCouroutine = StartCoroutine(TweenPosition());
    }

    IEnumerator TweenPosition()
    {
		// Each cycle takes about 5.6 seconds: 0.3 s scale in, 3 s of movement, 0.3 s scale out,
		// then 2 s hidden.
		while (true)
		{
			m_kSprite.SetActive(true);
			m_kSprite.GetComponent<TweenScale>().PlayForward();
			yield return new WaitForSeconds(0.3f);
			m_kSprite.GetComponent<TweenPosition>().PlayForward();
			yield return new WaitForSeconds(3.0f);
			m_kSprite.GetComponent<TweenScale>().PlayReverse();
			yield return new WaitForSeconds(0.3f);
			m_kSprite.SetActive(false);
			yield return new WaitForSeconds(2.0f);
		}
    }

	public void HideObject()
	{
		if (m_kCouroutine != null)
		{
			StopCoroutine(m_kCouroutine);
			m_kCouroutine = null;
		}
		gameObject.SetActive(false);
	}
}
