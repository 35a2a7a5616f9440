/*
 * Builds a grid of one-unit cells around the nav mesh and draws it every frame. SearchNavMesh
 * snaps the centre of the nav mesh bounds to a half-unit position. It then spans a 52 by 42 area
 * from a top-left corner, firstPos, to a bottom-right corner, endPos. It stores one horizontal
 * line per Z row and one vertical line per X column. Each call appends to the stored lines. Update
 * only draws what is stored, so nothing appears until SearchNavMesh has run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 점 찍는 방식 대신, navMesh를 계산해보고, 그 범위 내로 되도록 조절함.
/// </summary>
public class PartyDEBUG : MonoBehaviour {

    const bool bShowNavMeshBoundingBox = false;
    const bool bShowMapCube = false;

    /// <summary>
    /// One grid line, from its start point to its end point.
    /// </summary>
    public struct Line
    {
        public Vector3 Start;
        public Vector3 End;
        public Line(Vector3 v1, Vector3 v2)
        {
            Start = v1;
            End = v2;
        }
    }

    const float UNIT_SCALE = 1.0f; //한 셀의 한 변의 길이

    //그리드라인 계산하는 메서드
    const float OVER_SEARCH_GAP = 2.0f;
    List<Line> lineGrid = new List<Line>();
    const int SEARCH_DEAPTH = 2;
    const int MAP_SIZE_X = 52;
    const int MAP_SIZE_Z = 42;
    public void SearchNavMesh()
    {
        NavMeshTriangulation triangles = NavMesh.CalculateTriangulation();
        if (triangles.vertices.Length == 0) return; //nothing no nav mesh data
        Mesh mesh = new Mesh();
        mesh.vertices = triangles.vertices;
        mesh.triangles = triangles.indices;

        Bounds meshDimension = new Bounds();
        meshDimension.center = mesh.bounds.center;

        // The (int) cast truncates toward zero before the half-unit shift. For example, a centre x
        // of 10.7 becomes 10.5, and a z of 3.2 becomes 2.5.
        meshDimension.center = new Vector3((int)meshDimension.center.x + 0.5f, meshDimension.center.y, (int)meshDimension.center.z - 0.5f);

        // The halves use integer division, giving 26 and 21, so firstPos is the top-left corner
        // and endPos the bottom-right corner.
        Vector3 firstPos = new Vector3(meshDimension.center.x - MAP_SIZE_X / 2, meshDimension.center.y, meshDimension.center.z + MAP_SIZE_Z / 2);
        Vector3 endPos = new Vector3(meshDimension.center.x + MAP_SIZE_X / 2, meshDimension.center.y, meshDimension.center.z - MAP_SIZE_Z / 2);

        // -SEARCH_DEAPTH / 2 is -1, so rows run from one above firstPos to z 42, which makes 44
        // lines. Each line starts one unit left of firstPos.
        for (int z = -SEARCH_DEAPTH / 2; z <= MAP_SIZE_Z; z+=1)
        {
            lineGrid.Add(new Line(new Vector3(firstPos.x - 1, firstPos.y, firstPos.z - z), new Vector3(endPos.x, firstPos.y, firstPos.z - z)));
        }

        // Columns run from x -1 to 52, which makes 54 lines. Each starts one unit above firstPos
        // and ends at endPos.z.
        for (int x = -SEARCH_DEAPTH / 2; x <= MAP_SIZE_X; x+=1)
        {
            lineGrid.Add(new Line(new Vector3(firstPos.x + x, firstPos.y, firstPos.z + 1), new Vector3(firstPos.x + x, firstPos.y, endPos.z)));
        }
    }

    
    void Update()
    {
        foreach (Line line in lineGrid)
        {
            Debug.DrawLine(line.Start, line.End, Color.gray);
        }
    }
}
