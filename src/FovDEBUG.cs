/*
 * Two on-screen buttons that raise or lower the camera controller's field of view by 5 per click.
 */
using UnityEngine;

public class FovDEBUG : MonoBehaviour
{
    void OnGUI()
    {
        if(GUI.Button(new Rect(Screen.width-200, 100, 90, 30), "Fov +")) {
            FovAdd(5f);
        }
        if (GUI.Button(new Rect(Screen.width - 100, 100, 90, 30), "Fov -")) {
            FovAdd(-5f);
        }
    }
    
    void FovAdd(float added) {
        // Searches the scene on every click, so a CameraController must exist for the addition to
        // work.
        CameraController camCon = FindObjectOfType<CameraController>();
        camCon.FOV += added;
    }
}
