/*
 * Start keeps the TweenAlpha under Glow1 that is in tween group 2 (the last one if there are
 * several); Glow1End enables that tween and activates Glow2.
 */
using UnityEngine;

public class StartEndControl : MonoBehaviour
{
	public GameObject Glow1;

	public GameObject Glow2;

	private TweenAlpha Glow1_1;

	private void Start()
	{
		TweenAlpha[] componentsInChildren = this.Glow1.GetComponentsInChildren<TweenAlpha>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i].tweenGroup == 2)
			{
				this.Glow1_1 = componentsInChildren[i];
			}
		}
	}

	public void Glow1End()
	{
		this.Glow1_1.enabled = true;
		this.Glow2.SetActive(true);
	}
}
