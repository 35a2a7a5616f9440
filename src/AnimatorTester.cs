/*
 * Draws an on-screen Click button; each press sets a random integer from 1 to 4 on the player's
 * Animator and fires the matching trigger.
 */
using UnityEngine;

public class AnimatorTester : MonoBehaviour
{
	public AnimatorTester()
	{
		
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(10, 70, 50, 30), "Click")) 
		{
			DoTest();
		}
	}
	
	void DoTest()
	{
		Animator anim = FindObjectOfType<PlayerController>().gameObject.GetComponentInChildren<Animator>();
		int rndTest = Random.Range(1, 5);
		anim.SetInteger("nManToManVictory", rndTest);
		anim.SetTrigger("tManToManVictory");
	}
}
