using UnityEngine;

public class JukeBox : MonoBehaviour
{
	public string SoundName;

	public JukeBox()
	{}

	// Use this for initialization
	void Start ()
	{
		// 현재 게임 플레이 상태에서 지속적인 bgm 으로 설정..
        if (SoundName.Length > 0)
        {
            BgmManager.GetInstance().playBgm(SoundName);
        }

        // The object removes itself once the track is handed to the persistent BgmManager.
        Destroy(gameObject);
	}
	
}
