/*
 * Keeps one background-music player alive across scenes. GetInstance instantiates the BgmManager
 * prefab from Resources on first use, and Awake caches the child AudioSource that every other
 * method drives. playBgm swaps the clip, but plays it only when the BGM option is on. With the
 * option off it still loads the clip, so ResumeBgm can start it later.
 */
using UnityEngine;

public class BgmManager  : MonoBehaviour
{
	AudioSource audioSource;
	
	public BgmManager()
	{
		
	}
	
	private static BgmManager _bgm = null;
	
	public static BgmManager GetInstance()
	{
		if(_bgm == null)
		{
			// If the prefab is active, Awake runs during Instantiate, so audioSource is already
			// cached when the instance is returned.
			GameObject copyBgmObject = (GameObject)Instantiate(Resources.Load("appBundle/Game/BgmManager"));
            _bgm = copyBgmObject.GetComponentInChildren<BgmManager>();

            DontDestroyOnLoad(_bgm);

			return _bgm;
		}

		return _bgm;
	}
	
	void Awake () 
	{
        audioSource = this.gameObject.GetComponentInChildren<AudioSource>();
    }
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void stopBgm()
	{
		
		if(audioSource != null && null != audioSource.clip)
		{
			audioSource.Stop();
		}
		
	}

    public void PauseBgm()
    {
        if (audioSource != null && null != audioSource.clip)
        {
            audioSource.Pause();
        }
    }
    public void ResumeBgm()
    {
        if (null != audioSource.clip && OptionManager.Instance.BGM)
        {
            audioSource.Play();
        }      
    }

	public void playBgm(string fileName)
	{

        if (OptionManager.Instance.BGM == true)
        {
		audioSource.Stop();
		// The lobby track loads from Resources; every other name loads through ResManager under
		// Sound/BGM.
		if (fileName.Equals("BGM_SND_LOBBY"))
		{
				audioSource.clip = Resources.Load("appBundle/Sound/" + fileName) as AudioClip;

            }
            else
		{
				audioSource.clip = ResManager.Instance.LoadOnly("Sound/BGM/" + fileName, typeof(AudioClip)) as AudioClip;

            }
				
			if(null != audioSource.clip)
			{
				audioSource.Play();
			}

        }
		else 
		{
			if (fileName.Equals("BGM_SND_LOBBY"))
			{
			audioSource.clip = Resources.Load("appBundle/Sound/" + fileName) as AudioClip;
        }
		else
		{
				audioSource.clip = ResManager.Instance.LoadOnly("Sound/BGM/" + fileName, typeof(AudioClip)) as AudioClip;
			}

			
		}

	}

	public void SetVolum(float value)
	{
		audioSource.volume = value;
	}

}
