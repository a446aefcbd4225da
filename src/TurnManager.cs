/*
 * Decides when a turn ends in the chapa match. FetchRbs collects the rigidbodies of both sides and
 * the ball by tag, depending on the game mode, and must run before PollRigidbodies. After each
 * shot, PollRigidbodies counts the shot and starts a coroutine that waits until the summed speed
 * of all tracked bodies is nearly zero. It then moves back any registered unit whose x position
 * lies beyond ±17.8 and passes the turn to the game manager. A goal stops the polling without a
 * reset or turn pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurnManager : MonoBehaviour {


    /// <summary>
    /// Keeps CheckSceneVelocity looping. It is cleared by a goal, by the stillness test, or by
    /// FetchRbs.
    /// </summary>
    bool _polling;

    GlobalGameManager gm;

    List<Rigidbody> rbs;

    Vector3 totalSceneVelocity;

    float timePolling;

    /// <summary>
    /// Units registered during a turn as candidates for repositioning. Both lists are emptied after
    /// every reset pass, so units must register again each turn.
    /// </summary>
    List<playerController> unitsToReset;
    List<AIResetter> aiUnitsToReset;

    private void Awake()
    {
        unitsToReset = new List<playerController>();
        aiUnitsToReset = new List<AIResetter>();
    }

    //AL PRINCIPIO, O CADA VEZ QUE HAY VARIACIÓN DE POSICIONES DE OBJETOS, LLAMAR ESTA FUNCION
    public void FetchRbs()
    {
        _polling = false;

        gm = GameObject.Find("_GameController").GetComponent<GlobalGameManager>();

        // 11 is only the starting capacity. Any number of tagged bodies can be added.
        rbs = new List<Rigidbody>(11); //NÚMERO DE RIGIDBODIES

        var selectedGameMode = MultiplayerParams.Instance.GetGameMode();
        // Online master mode tracks the MasterPlayer and HostedPlayer tags. Other modes track
        // Player plus either Player_2 for the friend mode or Opponent otherwise.
        if (selectedGameMode == MultiplayerParams.GameMode.Master)
        {
            //Online
            GameObject[] players = GameObject.FindGameObjectsWithTag("MasterPlayer");
            for (int i = 0; i < players.Length; i++)
            {
                rbs.Add(players[i].GetComponent<Rigidbody>());
            }

            players = GameObject.FindGameObjectsWithTag("HostedPlayer");
            for (int i = 0; i < players.Length; i++)
            {
                rbs.Add(players[i].GetComponent<Rigidbody>());
            }
        }
        else
        {

            //VERSUS P1
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            for (int i = 0; i < players.Length; i++)
            {
                rbs.Add(players[i].GetComponent<Rigidbody>());
            }

            //VERSUS P2
            if (selectedGameMode == MultiplayerParams.GameMode.Friend)
            {
                players = GameObject.FindGameObjectsWithTag("Player_2");
                for (int i = 0; i < players.Length; i++)
                {
                    rbs.Add(players[i].GetComponent<Rigidbody>());
                }
            }

            //AI
            else
            {
                players = GameObject.FindGameObjectsWithTag("Opponent");
                for (int i = 0; i < players.Length; i++)
                {
                    rbs.Add(players[i].GetComponent<Rigidbody>());
                }
            }
        }
        // The ball is always added last, so at least one body is tracked.
        GameObject ball = GameObject.FindGameObjectWithTag("ball");
        rbs.Add(ball.GetComponent<Rigidbody>());


    }

    //AL COMIENZO DE CADA TURNO O CADA VEZ QUE EL JUGADOR INGRESE UN TIRO, LLAMAR ESTA FUNCIÓN
    public void PollRigidbodies()
    {
        // Resets the accumulator and the start time before the coroutine begins.
        timePolling = Time.time;
        totalSceneVelocity = Vector3.zero;
        _polling = true;
        StartCoroutine(CheckSceneVelocity());
        // Every poll counts as one shot on the game manager.
        gm.currentShots++;
    }

    /// <summary>
    /// The 2 s delay gives the shot time to build up speed before the stillness test. Speeds are
    /// summed along one axis, so opposite movements cannot cancel out.
    /// </summary>
    IEnumerator CheckSceneVelocity()
    {
        yield return new WaitForSeconds(2);
        while (_polling)
        {
            if (GlobalGameManager.goalHappened)
            {
                _polling = false;
            }
            else
            {
                // The sum is rebuilt from scratch each frame.
                for (int i = 0; i < rbs.Count; i++)
                {
                    totalSceneVelocity += Vector3.right * rbs[i].velocity.magnitude;
                }

                // sqrMagnitude is the squared summed speed, so the turn ends once all speeds
                // together are at most about 0.045.
                if (totalSceneVelocity.sqrMagnitude <= 0.002F)
                {
                    _polling = false;

                    // Polling is cleared before the reset starts, so the reset runs once per poll.
                    StartCoroutine(ResetUnits());
                }
                else
                {
                    totalSceneVelocity = Vector3.zero;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void AddUnitToReset(playerController unit)
    {
        unitsToReset.Add(unit);
    }

    public void RemoveUnitToReset(playerController unit)
    {
        if (unitsToReset.Contains(unit))
        {
            unitsToReset.Remove(unit);
        }
    }

    public void AddAiUnitToReset(AIResetter aiUnit)
    {
        aiUnitsToReset.Add(aiUnit);
    }

    public void RemoveAiUnitToReset(AIResetter aiUnit)
    {
        if (aiUnitsToReset.Contains(aiUnit))
        {
            aiUnitsToReset.Remove(aiUnit);
        }
    }

    IEnumerator ResetUnits()
    {
        // Each out-of-bounds unit's Reset sequence is awaited before the next unit starts. Units
        // inside ±17.8 on x are left where they are.
        for (int i = 0; i < unitsToReset.Count; i++)
        {
            if (unitsToReset[i].transform.position.x < -17.8f || unitsToReset[i].transform.position.x > 17.8f)
            {
                yield return unitsToReset[i].Reset();
            }
        }
        for (int i = 0; i < aiUnitsToReset.Count; i++)
        {
            if (aiUnitsToReset[i].transform.position.x < -17.8f || aiUnitsToReset[i].transform.position.x > 17.8f)
            {
                yield return aiUnitsToReset[i].Reset();
            }
        }
        
        // The lists are cleared only after every reset has finished, and the turn passes last.
        unitsToReset.Clear();
        aiUnitsToReset.Clear();
        gm.PassTurn();
    }

}
