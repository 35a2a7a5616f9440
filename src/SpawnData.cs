using UnityEngine;

/// <summary>
/// One entry of an NPCSpawner: which NPC appears, when and where, and the AI settings it gets.
/// </summary>
[System.Serializable]
public class SpawnData
{
	public CALRERO.SPAWN_TYPE spawnType;
	// Chance from 0 to 1 that the entry spawns at all.
	public float spawnProb = 1f;
	public float spawnStartDelay;
	public int aiCODE;
	public bool ForTree;
	public GameObject startSpawnPoint;
	public CALRERO.AI_STATE_READY aiReadyType;
	public float attackWalkRadius;
	public float roamPatrolIdleDur;
	public float sightRadius;
	public float roamingRadius;
	public PathNode startPathNode;
	public GameObject cutSceneCamera;
	public float slowDieTimeScale;
	public float slowDieDuration;
	public int RespawnIndex;
	public string RespawnSound = string.Empty;
}
