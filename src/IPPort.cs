using System;

/// <summary>
/// Server addresses ("host:port", and the patch server's URL) that the GAME prefab sets, and the server clock last received.
/// </summary>
[Serializable]
public class IPPort
{
	[Serializable]
	public class CustomServer
	{
		public int ServerID;
		public string Name;
		public string GameServer;
		public string WebServer;
	}

	public string GameServer;
	public string WebServer;
	public string GlobalServer;
	public string PatchUrl;
	public string[] GlobalServerList = new string[0];
	public CustomServer[] CustomServerList = new CustomServer[0];

	[NonSerialized]
	public DateTime ServerLocalTime;
	[NonSerialized]
	public float ClientLocalTime;
}
