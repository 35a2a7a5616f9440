/*
 * Registers this stage's NPC list with ObjectPoolMgr, asking it to set up one pool per array
 * entry, keyed by that entry's index.
 */
using UnityEngine;

public class NPCPoolMgr : MonoBehaviour
{
	[System.Serializable]
	public struct NPCPool 
	{
		public int NPCCode;
		public int RespawnCount;
	}
	
	public NPCPool[] StageNPC;
	// Use this for initialization
	void Start ()
	{
		Data.GetInstance().StartLoadSync();

		ObjectPoolMgr.GetInstance().NPCPool = this;
		for(int i=0; i<StageNPC.Length; ++i)
		{
			// RespawnCount is narrowed to short, so values above 32767 wrap.
			ObjectPoolMgr.GetInstance().NPCInit(i, StageNPC[i].NPCCode, (short)StageNPC[i].RespawnCount);
		}
	}
	
	/// <summary>
	/// Returns the first matching index, or -1. That index is the pool slot NPCSpawner passes to
	/// GetNPC.
	/// </summary>
	public int FindNPCIndex(int code)
	{
		for(int i=0; i<StageNPC.Length; ++i)
		{
			if(StageNPC[i].NPCCode == code) return i;
		}	
		return -1;
	}
}
