/*
 * Routes the Escape key, which matches the Android back button, to the most recently enabled
 * handler. Each instance adds itself to a shared static list in OnEnable and removes itself in
 * OnDisable, so the last entry is the handler for the newest popup. On Escape that handler clicks
 * its assigned back button. If it has none, and it is both the first entry and marked root, it
 * opens a two-button quit prompt. During an in-game battle the prompt pauses time, and cancelling
 * restores the saved time scale before destroying the popup.
 */
using System.Collections.Generic;

using UnityEngine;
using CALRERO;
/// <summary>
/// Button Script For Android Back
/// </summary>
public class BackButtonHandler : MonoBehaviour
{
    /// <summary>
    /// Shared across all instances, in enable order. Update reads the last entry without an empty
    /// check, which holds because Update only runs while this instance is enabled and therefore
    /// listed.
    /// </summary>
    static List<BackButtonHandler> handlers = new List<BackButtonHandler>();

    /// <summary>
    /// When set, Escape clicks this button instead of showing the quit prompt.
    /// </summary>
    public UIButton BackButton;
    public bool IsRoot;
    
    void OnEnable()
    {
        handlers.Add(this);
    }

    void OnDisable()
    {
        handlers.Remove(this);
    }

    /// <summary>
    /// Quit prompt opened by this handler, kept so the cancel callback can destroy it.
    /// </summary>
    UnityEngine.GameObject m_popup;
    void Update()
    {
        //ESC는 AOS뒤로가기와 같다.
        if (handlers[handlers.Count - 1] == this //바로 전 팝업을 처리한다. 즉, OnEnable/OnDisable이 작동하는 순간이 타이밍이라 볼 수 있다.
            && !GAME.GetInstance().IsEffect
            && Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does nothing while a tutorial is running.
            if (TutorialManager.GetInstance().m_bIsTutorial)
            {
                return;
            }

            if (BackButton != null)
            {
                // Sends the message to the button, so the back key runs the same OnClick handler a
                // tap would.
                BackButton.SendMessage("OnClick");
            }
            else
            {
                if (GAME.GetInstance().bNeedExitGame)
                {
                    return;
                }
                else if (handlers[0] == this && IsRoot) // Root객체에게만 종료 메서드를 호출
                {
                    UnityEngine.Transform UIRoot = NGUIExtensions.FindUIRoot();

                    if (UIRoot != null)
                    {
                        var popup = PopupControl.TwoButton(UIRoot);
                        m_popup = popup.gameObject;
                        if (UINetManager.GetInstance().IngameBattle)
                        {
                            // Saved so cancelling can restore the previous speed; confirming
                            // quits, so that path needs no restore.
                            timescalebackup = Time.timeScale;
                            Time.timeScale = 0;

                            popup.Message = Data.GetString_MSG("STRING_MSG_GAMEEND");
                        }
                        else
                        {
                            popup.Message = Data.GetString_INTRO("STRING_UI_GAME_END");
                        }
                        popup.SetConfirmBtn(OnClickCloseConfirm);
                        popup.SetCancelBtn(OnClickCloseCancel);
                    }
                }
            }
        }
    }
    float timescalebackup;
    void OnClickCloseConfirm()
    {
        CALRERO_Util.Quit();
    }
    void OnClickCloseCancel()
    {
        if (UINetManager.GetInstance().IngameBattle)
        {
            Time.timeScale = timescalebackup;
        }

        DestroyImmediate(m_popup);
    }
}
