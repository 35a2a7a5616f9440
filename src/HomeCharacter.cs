/*
 * Moves the home-scene player character to one of two marker points with its NavMesh agent, and
 * respawns it in place when the selected character changes. SetCharacter must run before
 * StartMovePosition, because it caches the AutoPC and PlayerController components and reads both
 * target points. StartMovePosition turns the agent on and restarts the StartMove coroutine. That
 * coroutine waits for arrival or for player movement input, then turns the agent and the "bMove"
 * animator flag off. ChangeCharacter destroys the current object and has CreateHomePlayer spawn a
 * replacement, built from the account's selected character, at the same position and rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HomeCharacter : MonoBehaviour {

    public GameObject m_kGameObject;
    public AutoPC m_KAutoPC;
    PlayerController m_KController;

    Vector3 m_kScenarioPoint;
    Vector3 m_kArenaPoint;

    /// <summary>
    /// True while a trip started by StartMovePosition is under way; StartMove clears it on arrival
    /// or when movement input is seen.
    /// </summary>
    public bool m_bMoveFlag;

    public void SetCharacter (GameObject _GameObject)
    {
        m_kGameObject = _GameObject;
        m_KAutoPC = _GameObject.GetComponent<AutoPC>();
        m_KController = m_kGameObject.GetComponent<PlayerController>();

        // Point 저장.
        Transform t = GameObject.Find("HomePlayerPoint").transform;
        // The "HomePlayerPoint" children at index 3 and 4 supply the arena and scenario targets,
        // so that object needs at least five children.
        m_kArenaPoint = t.GetChild(3).position;
        m_kScenarioPoint = t.GetChild(4).position;
    }
	
    public void StartMovePosition(int iMovePosition)
    {
        // Only 0 picks the scenario point; any other value, such as 1 or 2, sends the character to
        // the arena point.
        Vector3 movePos = (iMovePosition == 0) ? m_kScenarioPoint : m_kArenaPoint ;
        
		m_KController.ator.SetBool("bMove", true);
        m_KAutoPC.nav.enabled = true;
        m_KAutoPC.nav.speed = 10.0f;
        m_KAutoPC.nav.SetDestination(movePos);
        m_bMoveFlag = true;

        // Stopping by name before starting keeps a single StartMove loop running when a new trip
        // is requested mid-move.
        StopCoroutine("StartMove");
        StartCoroutine("StartMove");
        
    }

    public bool IsNav()
    {
        return m_KAutoPC.nav.enabled;
    }

    public void StopNav()
    {
        if (m_KAutoPC.nav != null)
        {
            if (m_KAutoPC.nav.enabled)
            {
                m_KController.ator.SetBool("bMove", false);
                m_KAutoPC.nav.enabled = false;
            }
        }
    }

    IEnumerator StartMove()
    {
        Vector3 des = m_KAutoPC.nav.destination;
        while (true)
        {
            // Arrival means a remaining path distance under 1.8; without a path, keyboard or
            // continued move input also ends the trip.
            if (m_KAutoPC.nav.hasPath && m_KAutoPC.nav.remainingDistance < 1.8f
                || !m_KAutoPC.nav.hasPath && m_KAutoPC.nav.speed != 0f && (m_KController.bMoveInputContinue == true || m_KController.bKeyboardControl)) {
                m_KController.ator.SetBool("bMove", false);
                m_KAutoPC.nav.enabled = false;
                m_bMoveFlag = false;
                yield break;
            }

            if (m_KController.bMoveInputContinue == true || m_KController.bKeyboardControl)
            {
                m_bMoveFlag = false;
                m_KAutoPC.nav.enabled = false;
            }

            // Puts the target captured at start back on the agent if something else has changed
            // its destination.
            if (des != m_KAutoPC.nav.destination)
            {
                m_KAutoPC.nav.SetDestination(des);
            }
            
            yield return null;
        }
    }

    public void ChangeCharacter()
    {
        Vector3 _kPosition = this.m_kGameObject.transform.position;
        Quaternion _kRotation = this.m_kGameObject.transform.rotation;
        DestroyImmediate(m_KAutoPC);
        DestroyImmediate(m_KController);
        DestroyImmediate(m_kGameObject);
        CreateHomePlayer(_kPosition, _kRotation);
    }

    public void CreateHomePlayer(Vector3 _kPosition, Quaternion _kRotation)
    {
        DestroyImmediate(GAME.GetInstance().pcForCam);
        DestroyImmediate(GAME.GetInstance().Player);

        stAccountInfo Account = GAME.GetInstance().accountInfo;

        // 현재캐릭터정보
        CharacterData myCharData = new CharacterData();
        myCharData = Account.convertCharDataByIndex(Account.nSelectedCharIndex);

        m_kGameObject = Pawn.HomeSpawn(myCharData, false);

        // Calling SetCharacter again makes the cached components and points refer to the newly
        // spawned object.
        SetCharacter(m_kGameObject);
        m_kGameObject.transform.position = _kPosition;
        m_kGameObject.transform.rotation = _kRotation;

        m_KAutoPC = m_kGameObject.GetComponent<AutoPC>();

        // Reuses an agent found on the object or its children, or adds one, then zeroes its base
        // offset and radius.
        NavMeshAgent nav = m_kGameObject.GetComponentInChildren<NavMeshAgent>();
        if (nav == null)
        {
            nav = m_kGameObject.AddComponent<NavMeshAgent>();
        }
        m_KAutoPC.nav = nav;
        m_KAutoPC.nav.baseOffset = 0.0f;
        m_KAutoPC.nav.radius = 0.0f;
    }

    public void ChangeEquip()
    {

    }
}
