/*
 * Fires a shared set of targets once all member spawners have reported their trigger through
 * SpawnerEventClear. With SelectOneTrigger, the first report blocks the members' own targets, so
 * only the group's targets fire. ForChallengeMode also ends the guerilla mission or clears the
 * stage before firing.
 */
using UnityEngine;
using System.Collections;

public class NPCSpawnerGroup : MonoBehaviour {

    public NPCSpawner[]			NPCSpawner;
	public GameObject[]			triggerTargets;
	public float				triggerStartDelayTime;

    private int nSpawnerCount;
    public bool SelectOneTrigger;
    private bool bsubtriggerEventPass;
	public bool ForChallengeMode = false;

    // Use this for initialization
	void Start () {
	    // The countdown starts at the member count. With an empty array, the first report makes it
	    // -1 and it never fires.
	    nSpawnerCount = NPCSpawner.Length;
	}

    public void SpawnerEventClear()
    {
        if (SelectOneTrigger)
        {
            bsubtriggerEventPass = true;
        }

        // Reports beyond the member count push the counter below zero, so the group fires at most
        // once.
        nSpawnerCount--;
        if (nSpawnerCount == 0)
        {
			doTriggerEnvet();
        }
    }

	private IEnumerator delayedDoTriggerEvent(float delay)
	{
		yield return new WaitForSeconds(delay);
		doTriggerEnvet();
	}

    public bool CanTriggerEventbyGroup()
    {
        if (SelectOneTrigger)
        {
            return !bsubtriggerEventPass;
        }
        return true;
    }

	void doTriggerEnvet()
	{
		if (ForChallengeMode)
		{
			// With no targets, the challenge mission ends. Otherwise the stage is cleared and the
			// targets fire.
			if (triggerTargets.Length == 0)
			{
				GAME.GetInstance().GetComponent<MissionChecker>().EndGuerillaMission();
			}
			else
			{
				GAME.GetInstance().GetComponent<MissionChecker>().GuerillaStageClear();
			}
		}

		foreach (GameObject ob in triggerTargets)
		{
			if (ob.GetComponentInChildren<NPCSpawner>()) ob.GetComponentInChildren<NPCSpawner>().TriggerEvent();
			if (ob.GetComponentInChildren<GateManager>()) ob.GetComponentInChildren<GateManager>().TriggerEvent();
			if (ob.GetComponent<TriggerObject>()) ob.GetComponent<TriggerObject>().TriggerEvent();
			if (ob.GetComponentInChildren<CameraPathController>()) ob.GetComponentInChildren<CameraPathController>().TriggerEvent();
		}
	}
}
