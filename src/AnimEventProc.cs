/*
 * Provides public methods with empty bodies, so calling any of them, with or without an attack
 * type, does nothing.
 */
using UnityEngine;

public class AnimEventProc : MonoBehaviour {

	public void startAttack() {
	}
	
	public void endAttack() {
	}
	
	public void directInputStart() {
	}
	
	public void directInputEnd() {
	}
	
	public void startAttackAni(int attackType) {
	}
	

	public void releaseKnockBack()
	{
	}
}
