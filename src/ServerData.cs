using UnityEngine;

public class ServerData
{
	/// <summary>
	/// Detail is a struct, so it is copied on assignment. An unset one has a null ip and port 0.
	/// </summary>
	public struct Detail
	{
		public string ip;
		public int port;
		public int status;
	}

	public int groupId;
	public eServerStatus groupStatus;
	public string groupName;
	public Detail cs_game;	//game 접속 정보
	public Detail web_server;	// sg web-server가 붙는 곳

	/// <summary>
	/// IDs of 0 and above are valid. -1 is used to mean no group.
	/// </summary>
	public static bool isValidID(int id)
	{
		return id > -1;
	}
}
