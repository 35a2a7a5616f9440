/*
 * Replays a tween each time it finishes: immediately until repeatCount finishes, then after delay
 * seconds, resetting the count; e.g. with repeatCount 3, every third replay is delayed.
 */
using UnityEngine;
using System.Collections;

public class UITweenRepeat : MonoBehaviour
{
	public UITweener tween;
	public float delay;
	public int repeatCount;

    private int count = 0;

	public void OnFinished()
	{
        ++count;
        if(count >= repeatCount)
        {
            count = 0;
            StartCoroutine(CoPlayTween(tween, delay));
        }
        else
        {
            StartCoroutine(CoPlayTween(tween, 0.0f));
        }
	}

	IEnumerator CoPlayTween(UITweener tween, float delay)
	{
		if(delay > 0.0f)
			yield return new WaitForSeconds(delay);
		tween.ResetToBeginning();
		tween.PlayForward();
	}
}
