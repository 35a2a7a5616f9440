/*
 * Sets Animator start parameters when the object starts and plays a one-shot break animation on a
 * crack object.
 */
using UnityEngine;

public class DefaultAtorSet : MonoBehaviour
{
	public float defaultstate;
	public int afteranistate;
	public GameObject crack;

    void Start()
    {
        Animator Ator = gameObject.GetComponent<Animator>();

        // A defaultstate of -1 leaves the StartState float untouched; StartState1 is always set.
        if(defaultstate != -1.0f)
        {
            Ator.SetFloat("StartState",defaultstate);
        }

        Ator.SetInteger("StartState1",afteranistate);
    }

	public void StartCrack()
	{
		if(crack != null)
		{
			crack.SetActive(true);
			crack.GetComponent<Animation>().clip = crack.GetComponent<Animation>().GetClip("ground_crack_01_Break");
			crack.GetComponent<Animation>().Play();
			
			// The crack object is destroyed once the clip's length has passed.
			GameObject.Destroy(crack, crack.GetComponent<Animation>().clip.length);
		}
	}

}
