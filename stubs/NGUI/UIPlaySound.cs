// Stand-in for NGUI's UIPlaySound: the click sound of a button, which it keeps. There is no sound
// output here. Written from the game's callers.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
}
