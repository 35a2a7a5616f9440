/*
 * Controls the world-map background sprite and its collider as a pair. One method swaps the
 * sprite's atlas and sprite name, and the other shows or hides it. Showing or hiding happens
 * either instantly or through the sprite's UITweener. A hide with transition starts a coroutine
 * that waits for the tween's delay plus duration before disabling both. Any later show with
 * transition cancels that pending hide.
 */
using System.Collections;
using UnityEngine;

///<summary>
///모든 배경을 관리하는 클래스.
///첫번째, 월드맵 배경의 경우 서브 월드배경을 포함.
///그리고 상단과 상단같에 추가될 수 있는 배경 등등...
///</summary>
public class BackGround : MonoBehaviour
{
    public UISprite WorldMap;
    public BoxCollider WorldMapCol;

    private Coroutine worldMapFader;

    ///<summary>
    ///WorldMap's Change to servant World, from World
    ///</summary>
    public void SetChangedSpriteInWorldMap(string atlasName, string spriteName)
    {
        if (atlasName != null && spriteName != null)
        {
            WorldMap.atlas = ResManager.Instance.LoadAtlas("Atlas/" + atlasName);
            WorldMap.spriteName = spriteName;
            WorldMap.MakePixelPerfect();
            // After the pixel-perfect resize, each dimension grows by 2, and then the local scale
            // is doubled.
            WorldMap.width  += 2;
            WorldMap.height += 2;
            WorldMap.gameObject.transform.localScale = new Vector3(2f, 2f);
        }
        else
        {
            // A null atlas name or a null sprite name clears the sprite instead.
            WorldMap.spriteName = string.Empty;
            WorldMap.atlas = null;
        }
    }

    public void EnableWorldMapBG(bool bEnable, bool transition = false)
    {
        // 배경이미지의 알파값을 조절한다.
        if (transition)
        {
            var fader = WorldMap.GetComponent<UITweener>();
            if (fader)
            {
                if (bEnable)
                {
                    WorldMap.enabled = true;
                    WorldMapCol.enabled = true;
                    if (worldMapFader != null)
                    {
                        StopCoroutine(worldMapFader);
                        worldMapFader = null;
                    }
                    fader.PlayForward();
                }
                else
                {
                    if (worldMapFader != null)
                    {
                        StopCoroutine(worldMapFader);
                    }
                    // The pending hide is kept in worldMapFader so that a later show can stop it
                    // before it disables the sprite.
                    worldMapFader = StartCoroutine(CoHideWorldMap(fader.delay + fader.duration));
                    fader.PlayReverse();
                }
            }
            else
                transition = false;
        }
        if (!transition)
        {
            // The instant path resets alpha to full, so a sprite left faded by an earlier reverse
            // tween becomes fully visible.
            WorldMap.alpha = 1.0f;
            WorldMap.enabled = bEnable;
            WorldMapCol.enabled = bEnable;
        }
    }

    private IEnumerator CoHideWorldMap(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Alpha is zeroed one frame before the sprite and collider are disabled.
        WorldMap.alpha = 0f;
        yield return null;
        WorldMap.enabled = false;
        WorldMapCol.enabled = false;
    }
}
