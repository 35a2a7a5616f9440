using UnityEngine;
using System.Collections;


public class SM_disableThisTIme : MonoBehaviour {
	
	public float fTime ;

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Each call starts another timer; deactivating the object also stops any timer still pending.
	/// </summary>
	public void SefDisableStart(){
		StartCoroutine(SelfDisable()) ;
	}
	
	IEnumerator SelfDisable(){
		
		yield return new WaitForSeconds (fTime);	
		
		gameObject.SetActive(false) ;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
