/*
 * Requests map data from the server with an on-screen button. It turns a received 53 by 43 cell
 * grid into world positions that are drawn as red cubes in the scene view. makeDummyPacket builds
 * a local packet with every cell set, for testing without a server.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiveMeMapData : MonoBehaviour
{
    const int X_SIZE = 53;
    const int Z_SIZE = 43;
    List<Vector3> vecList = new List<Vector3>();

    public scMapData makeDummyPacket()
    {
        scMapData dummyMap = new scMapData();
        

        dummyMap.startPos.x = -54;
        dummyMap.startPos.z = 97;

        // 2289 is X_SIZE times Z_SIZE, so the loop below fills every byte.
        dummyMap.MapData = new byte[2289];

        
        for (int i = 0; i < (X_SIZE) * (Z_SIZE); i++)
        {
            // Random.Range with int arguments excludes the maximum, so every cell gets 1.
            dummyMap.MapData[i] = (byte)(Random.Range(1, 2)); //올 마스크
        }
        

        return dummyMap;
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 200, 100), "MapData"))
        {
            csMapData csData = new csMapData();
            // The request carries only the room number the client is currently in.
            csData.roomnumn = NetClient.GetInstance().myRoomNumber;

            NetClient.GetInstance().currentSession.TcpSend(Packet.FromProtocol(
                Protocol.ID.CS_MAP_DATA, csData,
                Packet.Tag.TcpSnd
                ), false);                
        }
    }

    public void OnScMapData(scMapData scData)
    {
        // Cleared first, so each reply replaces the previous points instead of adding to them.
        vecList.Clear();

        NavMeshTriangulation triangles = NavMesh.CalculateTriangulation();
        // Without a nav mesh the method stops here, leaving the list empty.
        if (triangles.vertices.Length == 0) return; //nothing no nav mesh data

        Mesh mesh = new Mesh();
        mesh.vertices = triangles.vertices;
        mesh.triangles = triangles.indices;

        Vector3 startPos = scData.startPos.ToVector3();
        
        for (int i = 0; i < X_SIZE * Z_SIZE; i++)
        {
            if (scData.MapData[i] > 0)
                vecList.Add(new Vector3(startPos.x + i % X_SIZE, mesh.bounds.center.y, startPos.z - i / X_SIZE));
        }

        DumpVecList();
    }

    void DumpVecList()
    {
        Debug.Log("VecList Size :" + vecList.Count);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        foreach(Vector3 vec in vecList) {
            Gizmos.DrawCube(vec, new Vector3(1,1,1));
        }
    }
}
