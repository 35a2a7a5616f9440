using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A player or server-driven NPC in a networked match: its entity, spawned object and the
/// components that act for it, and the last protocol ids handled for it (for the debug view).
/// </summary>
public class NetPlayer
{
	const int PID_HISTORY = 10;

	public uint Entity;
	public string UserName;
	public int PlayerIndex;
	public float loadingStartTime;

	public GameObject GO;
	public Pawn pawn;
	public PlayerController controller;
	public AIController aiController;

	private Queue<string> pidHistory = new Queue<string>();
	private Vector2 serverCurPos;

	/// <summary>
	/// Takes the entity and name, and the components of GO, which must be set first.
	/// </summary>
	public void setData(uint entity, string userName = null)
	{
		Entity = entity;
		UserName = userName;
		if (GO != null)
		{
			pawn = GO.GetComponent<Pawn>();
			controller = GO.GetComponent<PlayerController>();
			aiController = GO.GetComponent<AIController>();
		}
	}

	public void AddPID(Protocol.ID pid, int value = 0)
	{
		pidHistory.Enqueue(value != 0 ? pid + "(" + value + ")" : pid.ToString());
		while (pidHistory.Count > PID_HISTORY)
			pidHistory.Dequeue();
	}

	public void SetServerCurPos(float x, float z)
	{
		serverCurPos = new Vector2(x, z);
	}

	public bool isPawnDie()
	{
		return pawn == null || pawn.bDied;
	}

	public string GetDebugString()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("[{0}] {1} index:{2} server pos:({3:F1}, {4:F1})", Entity, UserName, PlayerIndex, serverCurPos.x, serverCurPos.y);
		foreach (string pid in pidHistory)
			sb.Append(' ').Append(pid);
		return sb.ToString();
	}
}
