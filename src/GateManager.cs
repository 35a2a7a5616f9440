/*
 * Drives a gate's legacy open and close animation. TriggerEvent spawns an optional effect and,
 * after delayTime, plays the forward or backward clip based on isOpened, with optional sound and
 * delayed self-destruction for one-shot gates. isOpened changes only after the clip's length has
 * passed.
 */
using UnityEngine;
using System.Collections;

public class GateManager : MonoBehaviour
{
	public bool bAutoOpen = false;
    public bool isOpened = false;
    public bool OneActionEndDestroy = false;
    private AudioSource GateMoveSound = null;
    public string gate_sound_name = string.Empty;
    public string gateEffect;

	public string forwardAnimName = "Gate_Ani_01";
	public string backwardAnimName = "Gate_Ani_01_Re";
	public float delayTime = 1.0f;

    void Start()
    {   
        GateMoveSound = transform.gameObject.AddComponent<AudioSource>();
        if(gate_sound_name.Length > 0)
            GateMoveSound.clip = (AudioClip)ResManager.Instance.LoadOnly("Sound/SFX/INGAME/STAGE/" + gate_sound_name,typeof(AudioClip));

		// Auto-open gates start opening delayTime seconds after Start.
		if(bAutoOpen)
		{
			StartCoroutine(delayedOpen(true));
		}
    }
     	
	void openGate(bool bOpen)
	{
		if(bOpen)
		{
			gameObject.animation.Play(forwardAnimName);
			// isOpened flips after the clip length, so with delayTime 1 and a 2 second clip it
			// changes 3 seconds after TriggerEvent; a toggle before then uses the old state.
			StartCoroutine(CoDelayedAssignOpenValue(animation[forwardAnimName].length, bOpen));
		}
		else
		{
			gameObject.animation.Play(backwardAnimName);
			StartCoroutine(CoDelayedAssignOpenValue(animation[forwardAnimName].length, bOpen));
		}
	}

	IEnumerator CoDelayedAssignOpenValue(float delay, bool bOpen)
	{
		yield return new WaitForSeconds( delay );
		isOpened = bOpen;
	}

	public void TriggerEvent()
	{
		toggleGate();
	}

	void toggleGate()
	{
		if(gateEffect != null && gateEffect.Length > 0)
		{
			GameObject obj = (GameObject)ResManager.Instance.Load("Effect/" + gateEffect);
            if (obj != null)
            {
				obj.transform.position = transform.position;
				obj.transform.rotation = transform.rotation;
				obj.transform.parent = transform;
            }
		}
		if(isOpened)
		{
			StartCoroutine(delayedOpen(false) );
		}
		else
		{
			StartCoroutine(delayedOpen(true) );
		}
	}

	IEnumerator delayedOpen(bool bOpen)
	{
		yield return new WaitForSeconds(delayTime);

		openGate(bOpen);
        if (GateMoveSound.clip != null && OptionManager.Instance.SFX)
            GateMoveSound.Play();

        if (OneActionEndDestroy)
        {
            // One-shot gates remove themselves 3 seconds after they start to move.
            Object.Destroy(gameObject, 3.0f);
        }
	}	
}
