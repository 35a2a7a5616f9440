/*
 * Makes a breakable chest a one-time loot source. Start finds the chest's shining effect under its
 * parent and picks the matching opening effect. ChestHit counts hits and calls openChest.
 * openChest plays the animation, sound and effects, disables the collider, rolls drops and
 * destroys the parent after three seconds. IsDestroy is the shared flag that lets opening happen
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class ChestManager : MonoBehaviour
{
	//state
	public bool IsDestroy = false;
	//item
	public int Drop_GroupID = 0;
	public int ChestAniState = 0; // 0 - tier1, 1 - tier2

    GameObject ChestEffect = null;
	string ChestOpeningEffectName;

	//벽에 설치 된 상자인가?
	public bool ForWallObj = false;
	/// <summary>
	/// Only read when ForWallObj is true; the chest opens on the hit where HitCount equals this
	/// value.
	/// </summary>
	public int DestroyNeedHitCount = 0;
	private int HitCount = 0;
	
	//for effect
	private AudioSource DestroySound = null;
	public string destroy_sound_name = string.Empty;
	/// <summary>
	/// Zero skips the dust effect; any other value is appended to the prefab name, so 2 loads
	/// Effect/EF_obj_destroyDust_tier2.
	/// </summary>
	public int DestroyEffectTier = 0;
	public GameObject ShiningEffect;

	// Use this for initialization
	void Start()
	{
		gameObject.layer = 21;
		Transform ParentObj = this.transform.parent;
		// Searches the parent and its active descendants, so the shining effect may sit beside
		// this chest rather than under it.
		Transform[] TArray= ParentObj.GetComponentsInChildren<Transform>();

        DestroySound = transform.gameObject.AddComponent<AudioSource>();
        if (destroy_sound_name.Length > 0)
		DestroySound.clip = (AudioClip)ResManager.Instance.LoadOnly("Sound/SFX/INGAME/STAGE/" + destroy_sound_name, typeof(AudioClip));

        // The first shining effect found decides the opening effect. Every non-matching entry
        // clears the name, so with no match it ends empty and openChest skips the opening and coin
        // effects.
        for (int i = 0; i < TArray.Length; i++)
        {			
			if(TArray[i].name == "EF_Npc_Chest1_Shining")
			{
	            ChestEffect = TArray[i].gameObject;
				ChestOpeningEffectName = "EF_Npc_Chest1_Open";
				break;
			}
			else
			if(TArray[i].name == "EF_Npc_Chest2_Shining")
			{
	            ChestEffect = TArray[i].gameObject;
				ChestOpeningEffectName = "EF_Npc_Chest2_Open";
				break;
			}
			else
			if(TArray[i].name == "EF_Npc_Chest3_Shining")
			{
	            ChestEffect = TArray[i].gameObject;
				ChestOpeningEffectName = "EF_Npc_Chest3_Open";
				break;
			}
			else
				ChestOpeningEffectName = string.Empty;
        }

		SkinnedMeshRenderer renderer = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        if(renderer != null)
		    renderer.material.renderQueue = renderer.material.renderQueue - 10;
	}
	
	public void ChestHit()
	{
		if(ForWallObj == false)
		{
			openChest();
		}
		else
		{
			HitCount++;

			// Equality is checked, so with DestroyNeedHitCount at 3 the third call opens the
			// chest, and a value of 0 or less is never reached by hits.
			if(DestroyNeedHitCount == HitCount)
			{
				openChest();
			}
		}		
	}
	
	public void openChest()
	{
		// Further hits or direct calls after the first open do nothing.
		if( IsDestroy == false )
		{
			if(ShiningEffect != null)
				Object.DestroyObject(ShiningEffect);


			GAME.GetInstance().GetComponent<MissionChecker>().DestroyedObj++;

			IsDestroy = true;
			GAME.GetInstance().Player.gameObject.GetComponent<AutoPC>().notifyBoxCrash(this.gameObject);
			if(ChestAniState == 0)
				this.gameObject.GetComponent<Animation>().Play();
			else
            	this.gameObject.GetComponentInChildren<Animation>().Play();
            if (DestroySound.clip != null && OptionManager.Instance.SFX)
                DestroySound.Play();
            Object.DestroyObject(ChestEffect);

			if(ChestOpeningEffectName != string.Empty)
			{
				GameObject obj = (GameObject)ResManager.Instance.Load("Effect/" + ChestOpeningEffectName);
				if( obj != null )
				{
					obj.transform.position = this.transform.position;
					obj.transform.rotation = this.transform.rotation;
					obj.transform.parent = this.transform;
				}
				
				GameObject SpawnObj = (GameObject)ResManager.Instance.Load("Effect/EF_Coin_generator_box");
				if( SpawnObj != null )
				{
					SpawnObj.transform.position = this.transform.position;
					SpawnObj.SetActive( true );
				}
			}

			//destroy effect
			if(DestroyEffectTier != 0)
			{
				GameObject obj = (GameObject)ResManager.Instance.Load("Effect/EF_obj_destroyDust_tier" + DestroyEffectTier.ToString());
				if( obj != null )
				{
					obj.transform.position = this.transform.position;
					obj.transform.rotation = this.transform.rotation;
					obj.transform.parent = this.transform;
				}
			}

			//collider 삭제
			gameObject.GetComponentInChildren<BoxCollider>().enabled = false;

			if( Drop_GroupID != 0 && Data.GetInstance().Droup_Box_Dic.ContainsKey( Drop_GroupID ) )
			{
				List<string> DropItemInfoList = Data.GetInstance().Droup_Box_Dic[Drop_GroupID];
				// Only "Random" entries drop. Entry 5 is the roll count and entries 3 and 4 go to
				// calDropProf, so a count of "2" calls it twice at the chest's position.
				if(DropItemInfoList[1] == "Random" )
				{
					for( int ii = 0 ; ii < int.Parse( DropItemInfoList[5] ) ; ii++ )
					{
						GAME.GetInstance().Player.calDropProf( int.Parse(DropItemInfoList[3]), int.Parse(DropItemInfoList[4]), gameObject.transform.position );
					}
				}
			}
			else
			{
			}
			
			Transform ParentObj = this.transform.parent;
			// Effects are parented to this chest, so they vanish with the parent after the 3
			// seconds left for animation and sound.
			Object.DestroyObject(ParentObj.gameObject, 3.0f);
		}
	}	
}
