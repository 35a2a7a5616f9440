/*
 * Shows a random line of dialogue for this NPC for five seconds when the pawn with PawnID 1 enters
 * its trigger. It keeps the speech bubble facing the same way as the main camera, and hides it
 * when the app resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPCTextCtrl : MonoBehaviour
{
    public UILabel text;
    public GameObject textObj;

    //NPC_Dialogue에 정의된 NPCID, 마을나갈때 대사는 1001
    public int NPCID; 

    /// <summary>
    /// On resume the bubble is hidden at once. A coroutine that is still waiting will set it
    /// inactive again later.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {

        }
        else
        {
            if (textObj.activeSelf)
                textObj.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Assumes the entering object has a Pawn component; only PawnID 1 starts a message.
        if (other.gameObject.GetComponent<Pawn>().PawnID == 1)
        {
            ShowMsg();
        }
    }

    void ShowMsg()
    {
        // The active bubble acts as a busy flag, so repeated trigger entries don't start
        // overlapping coroutines.
        if (textObj.activeSelf)
        {
            return;
        }

        StartCoroutine(CoDelayHideMsg(5.0f));
    }

    IEnumerator CoDelayHideMsg(float delay)
    {
        textObj.SetActive(true);

        List<string> dialogueList = new List<string>();
        var TOWN_NPC_DIALOGUE_Dic = Data.GetInstance().TOWN_NPC_DIALOGUE_Dic;

        // Rows are keyed from 1 to Count. Column 0 is the NPC ID and column 3 is the tooltip
        // string key.
        for (int i = 1; i <= TOWN_NPC_DIALOGUE_Dic.Count; ++i)
        {
            List<string> TOWN_NPC_DIALOGUE_Item = TOWN_NPC_DIALOGUE_Dic[i];

            int nNPCID = int.Parse(TOWN_NPC_DIALOGUE_Item[0]); ;
            if (NPCID == nNPCID)
            {
               dialogueList.Add(TOWN_NPC_DIALOGUE_Item[3]);
            }
        }

        // The int Range excludes its upper bound, so every matching line can be picked. If no row
        // matches, the list is empty and indexing it throws.
        int nIndex = UnityEngine.Random.Range(0, dialogueList.Count);
        textObj.GetComponent<SpeechInfo>().InitSpeech(Data.GetString_TOOLTIP(dialogueList[nIndex]));

        yield return new WaitForSeconds(delay);

        textObj.SetActive(false);
    }

    void Update()
    {
        if (textObj != null && textObj.activeSelf && Camera.main && Camera.main.enabled)
        {
            // The bubble copies the camera's forward direction rather than looking at the camera,
            // so it stays parallel to the view.
            textObj.transform.forward = Camera.main.transform.forward;
        }
    }
}
