using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Measures how fast each server group's game server answers: the time of a TCP connect, averaged
/// over a few tries. Results are kept per address, so a list opened again is answered at once.
/// </summary>
public class PingManager : MonoBehaviour
{
	public enum Status
	{
		Pending,
		Succeeded,
		Failed,
	}

	public class Stat
	{
		public Status status = Status.Pending;
		/// <summary>
		/// Seconds.
		/// </summary>
		public float roundTimeAvg;
	}

	const int TRY_COUNT = 3;
	const int TIMEOUT_MS = 2000;

	private static PingManager _instance;

	public static PingManager Instance
	{
		get
		{
			return _instance ?? (_instance = CALRERO.CALRERO_Util.UnityComponentSingleton<PingManager>("PingManager"));
		}
	}

	private Dictionary<string, Stat> stats = new Dictionary<string, Stat>();

	/// <summary>
	/// Calls back with the server's stat, unless owner is gone by then.
	/// </summary>
	public void GetStat(ServerData data, GameObject owner, Action<Stat> callback)
	{
		string key = data.cs_game.ip + ":" + data.cs_game.port;
		Stat stat;
		if (!stats.TryGetValue(key, out stat))
		{
			stat = new Stat();
			stats[key] = stat;
			Measure(data.cs_game.ip, data.cs_game.port, stat);
		}

		StartCoroutine(CoWait(stat, owner, callback));
	}

	IEnumerator CoWait(Stat stat, GameObject owner, Action<Stat> callback)
	{
		while (stat.status == Status.Pending)
			yield return null;

		if (owner != null && callback != null)
			callback(stat);
	}

	static void Measure(string ip, int port, Stat stat)
	{
		System.Threading.ThreadPool.QueueUserWorkItem(_ =>
		{
			double total = 0;
			int succeeded = 0;
			for (int i = 0; i < TRY_COUNT; ++i)
			{
				Stopwatch watch = Stopwatch.StartNew();
				try
				{
					using (TcpClient client = new TcpClient())
					{
						IAsyncResult ar = client.BeginConnect(ip, port, null, null);
						if (ar.AsyncWaitHandle.WaitOne(TIMEOUT_MS) && client.Connected)
						{
							total += watch.Elapsed.TotalSeconds;
							++succeeded;
						}
					}
				}
				catch (Exception)
				{
				}
			}

			if (succeeded > 0)
			{
				stat.roundTimeAvg = (float)(total / succeeded);
				stat.status = Status.Succeeded;
			}
			else
			{
				stat.status = Status.Failed;
			}
		});
	}
}
