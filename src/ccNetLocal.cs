using System.Runtime.InteropServices;

/// <summary>
/// Bodies of the client-only commands (CC_*) that NetClient queues to itself; they carry no data.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ccReconnect
{
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ccSquadCheck
{
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ccStopUdpHeartBeat
{
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ccHeartBeat
{
}
