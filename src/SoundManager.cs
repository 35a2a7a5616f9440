/*
 * Plays sound effects by spawning a GameObject with its own AudioSource at an emitter, then
 * destroying it after the clip length. GetInstance loads the prefab through ResManager once and
 * keeps it across scene loads. Awake indexes the UI, hit, die and respawn clips by name for the
 * string-based players. Every clip goes through Play or PlayDelayed, which do nothing while the
 * SFX option is off. StopTargetSound finds a playing clip again by the Audio: object names those
 * methods create.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	public AudioClip[] SoundList;

    public AudioClip[] FootSound;

    public AudioClip[] ChargingSound;

    public AudioClip[] HitSound;

    public AudioClip[] UISound;

    public AudioClip[] DieSound;

    public AudioClip[] RespawnSound;

    /// <summary>
    /// When true, the next Play(int) call is swallowed and the flag cleared, so exactly one indexed
    /// sound is skipped.
    /// </summary>
    internal bool PlayOnce = false;


    private Dictionary<string, AudioClip> UISoundDic;

    private Dictionary<string, AudioClip> HitSoundDic;

    private Dictionary<string, AudioClip> DieSoundDic;

    private Dictionary<string, AudioClip> RespawnSoundDic;

    public SoundManager()
	{

	}
	
	private static SoundManager _sound = null;
	
	public static SoundManager GetInstance()
	{
		if(_sound == null)
		{
			GameObject copySoundObject = (GameObject)ResManager.Instance.Load("Game/SoundManager");
			_sound = copySoundObject.GetComponent<SoundManager>();
			
			DontDestroyOnLoad(copySoundObject);

			return _sound;
		}

		return _sound;
	}

    void Awake()
    {
        UISoundDic = CreateCachedSoundName(UISound);
        HitSoundDic = CreateCachedSoundName(HitSound);
        DieSoundDic = CreateCachedSoundName(DieSound);
        RespawnSoundDic = CreateCachedSoundName(RespawnSound);
    }

    private Dictionary<string,AudioClip> CreateCachedSoundName(AudioClip[] sounds)
    {
        Dictionary<string, AudioClip> cacheDic = new Dictionary<string, AudioClip>();
        for(int i=0;i<sounds.Length;++i)
        {
            // Null slots are skipped; Dictionary.Add throws if two clips in one array share a
            // name.
            if(sounds[i] != null)
                cacheDic.Add(sounds[i].name, sounds[i]);
        }

        return cacheDic;
    }

	public void Play(int index , Transform emitter,bool bNotaddParent = false)
	{
		// Index is 1-based: 0 means no sound, 3 plays SoundList[2], and an index above
		// SoundList.Length is ignored.
		if(index == 0)
		{
            return;
		}

		if(PlayOnce)
		{
			PlayOnce = false;
			return;
		}

        if (index > SoundList.Length)
        {
             return;
        }
      
		Play(SoundList[index-1], emitter,false,bNotaddParent);
	}
	
	
	
	public void Play(AudioClip sound, Transform emitter ,bool bloop = false , bool bNotaddParent = false)
	{
		if(sound == null) {
			return;
		}

        if (OptionManager.Instance.SFX == false)
        {
            return;
        }

		GameObject soundObject = new GameObject("Audio:" + sound.name);
		soundObject.transform.position = emitter.position;
		// An unparented sound stays where the emitter was, and StopTargetSound on that emitter
		// cannot find it later.
		if(!bNotaddParent)
		{
			soundObject.transform.parent = emitter;
		}

		AudioSource source = soundObject.AddComponent<AudioSource>();
		source.clip = sound;

        source.volume = 1f;
        source.pitch = 1.0f;

        source.Play();

        // With bloop set the object is not destroyed here and stays until StopTargetSound removes
        // it.
        if(!bloop)
		  Destroy(soundObject,sound.length);
	}

    public void PlayDelayed(AudioClip sound, Transform emitter,float fDelayTime ,bool bloop = false, bool bNotaddParent = false)
    {
        if (sound == null)
        {
            return;
        }

        if (OptionManager.Instance.SFX == false)
        {
            return;
        }

        GameObject soundObject = new GameObject("Audio:" + sound.name);
        soundObject.transform.position = emitter.position;
        if (!bNotaddParent)
        {
            soundObject.transform.parent = emitter;
        }


        AudioSource source = soundObject.AddComponent<AudioSource>();
        source.clip = sound;

        source.volume = 1f;
        source.pitch = 1.0f;

        source.PlayDelayed(fDelayTime);

        // The destroy timer starts now, not when the delayed playback begins.
        if (!bloop)
            Destroy(soundObject, sound.length);
    }
	   
    /// <summary>
    /// Charging indices are 0-based. A stage above 0 first stops the previous stage's clip, then
    /// plays the current one with bloop set so it persists. For example, stage 2 stops
    /// ChargingSound[1] and plays ChargingSound[2].
    /// </summary>
    public void ChargingSoundPlay(int chargingindex, Transform target)
    {
        if (chargingindex != 0)
        {
            this.StopTargetSound(ChargingSound[chargingindex - 1], target);
        }
        Play(ChargingSound[chargingindex], target, true);
    }

   

    public void StopChargingSoundPlay(int chargingindex, Transform target)
    {
        this.StopTargetSound(ChargingSound[chargingindex], target);
    }


    public void HitSoundPlay(string soundPrefeb, Transform target)
    {
        // A null, empty or "0" name means no sound, and names missing from the dictionary are
        // ignored.
        if (string.IsNullOrEmpty(soundPrefeb) || soundPrefeb.Equals("0"))
        {
            return;
        }

        AudioClip hitSound;
        if(HitSoundDic.TryGetValue(soundPrefeb, out hitSound))
        {
            Play(hitSound,target);
        }
    }

    public void UISoundPlay(string SoundName, Transform target)
    {
        AudioClip clickSound;
        if(UISoundDic.TryGetValue(SoundName, out clickSound))
        {
            Play(clickSound, target,false,true);
        }
    }

    public void UISoundPlayDelyaed(string SoundName, float fDelayTime, Transform target)
    {
        AudioClip clickSound;
        if (UISoundDic.TryGetValue(SoundName, out clickSound))
        {
            PlayDelayed(clickSound, target, fDelayTime, false, true);
        }
    }


    public void DeadSoundPlay(string SoundName, Transform target)
    {
        if (string.IsNullOrEmpty(SoundName) || SoundName.Equals("0"))
        {
            return;
        }

        AudioClip deadSound;
        if(DieSoundDic.TryGetValue(SoundName, out deadSound))
        {
            // Death and respawn sounds play without a parent, so they keep playing where the
            // target stood.
            Play(deadSound, target, false, true);
        }
    }


    public void RespawnSoundPlay(string SoundName, Transform target)
    {
        if (string.IsNullOrEmpty(SoundName) || SoundName.Equals("0"))
        {
            return;
        }

        AudioClip respawnSound;
        if (RespawnSoundDic.TryGetValue(SoundName, out respawnSound))
        {
            Play(respawnSound, target, false, true);
        }
    }

    public void StopTargetSound(int index,Transform emitter)
    {
        // Here the index is used directly, without the -1 offset that Play(int) applies.
        StopTargetSound(SoundList[index], emitter);
    }

    public void StopTargetSound(AudioClip sound,Transform target)
    {
        AudioSource[] sounds = target.GetComponentsInChildren<AudioSource>();
        for(int i=0;i<sounds.Length;++i)
        {
            // Matches by the spawned object's name, which holds the clip name, and stops and
            // destroys only the first match among the target's children.
            if(sounds[i].name.Contains(sound.name))
            {
                sounds[i].Stop();
                Destroy(sounds[i].gameObject);
                return;
            }
        }
    }
}
