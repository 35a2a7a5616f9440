using UnityEngine;

/// <summary>
/// A place in the level where players start, come back to life or where items appear. Start
/// points are matched to players by the 1-based playerIndex.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	public SPAWN_POINT_TYPE spawnPointType;
	public int playerIndex;
}
