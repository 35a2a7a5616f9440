/*
 * Controls one HP gauge cell, with a class icon, background style, name, HP slider and camera
 * icon. Touching the cell asks NetClient to observe the player named in it.
 */
using UnityEngine;
using CALRERO;

public class HPGageGroupCellCtrl : MonoBehaviour {
    public UISprite ClassIcon;
    public UISprite Baground;
    public UISlider HPSlider;
    public UILabel Name;
    public UISprite Camera;

    /// <summary>
    /// bagtype 1 and bagtype 2 each pick a specific background, and any other value uses the third
    /// one.
    /// </summary>
    public void InitGageStyle(int classtype, int bagtype, string name = "") {
        Name.text = name;
        ClassIcon.spriteName = "cha_change_icon_pc" + classtype.ToString();
        if (bagtype == 1)
            Baground.spriteName = "cha_change_gage03";
        else if (bagtype == 2)
            Baground.spriteName = "cha_change_gage01";
        else
            Baground.spriteName = "cha_change_gage02";
    }
    /// <summary>
    /// A value of exactly 0 hides the camera icon. UseCameraSet shows the icon again only while the
    /// slider value is non-zero.
    /// </summary>
    public void UpdateGage(float value) {
        HPSlider.value = value;

        #region camera_icon_off
        if (value == 0f &&
            Camera != null) {
            Camera.gameObject.SetActive(false);
        }
        #endregion /camera_icon_off
    }
    public void changeCharacter(int classtype, float hpPer) {
        ClassIcon.spriteName = "cha_change_icon_pc" + classtype.ToString();
        UpdateGage(hpPer);
    }

    public void ShowCameraIcon(bool bShow) {
        // Unlike UpdateGage and InitHPgageGroup, this does not check Camera for null.
        Camera.gameObject.SetActive(bShow);
    }

    public void UseCameraSet(bool bUse) {
        if (!Camera.gameObject.activeSelf && HPSlider.value != 0)
            Camera.gameObject.SetActive(true);

        if (bUse)
            Camera.spriteName = "icon_camera";
        else
            Camera.spriteName = "icon_camera_x";
    }

    public void OnTouchObserving() {
        NetClient.GetInstance().ChangeObserveeByName(Name.text);
    }
}
