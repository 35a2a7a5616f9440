using UnityEngine;

/// <summary>
/// Slides the fever banner in when fever starts and back out when it ends.
/// </summary>
public class MoveObj : MonoBehaviour
{
	public TweenPosition tween;

	public void FeverMove()
	{
		this.tween.ResetToBeginning();
		this.tween.PlayForward();
	}

	public void FeverOut()
	{
		this.tween.PlayReverse();
	}
}
