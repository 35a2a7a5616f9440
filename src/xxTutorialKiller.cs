/*
 * On Start, turns off the tutorial manager's flag and its object if one exists, sets GAME's
 * m_bTutorial to true, then removes this component.
 */
using UnityEngine;

public class xxTutorialKiller : MonoBehaviour {

	// Use this for initialization
	void Start () {
        TutorialManager tm = TutorialManager.GetInstance();
        tm.m_bIsTutorial = false;
        if (tm.m_kTutorialObject)
        {
            tm.m_kTutorialObject.SetActive(false);
        }
        GAME.GetInstance().m_bTutorial = true;
        Destroy(this);
	}
	
}
