/*
 * Sets a speech label and widens its box 150 beyond it.
 */
using UnityEngine;

public class SpeechInfo : MonoBehaviour 
{
	public UILabel Speech;
	public UISprite SpeechBox;
	
	public void InitSpeech(string strSpeech) {
		Speech.text = strSpeech;
		SpeechBox.width = Speech.width + 150;
	}
}
