using System.Collections;
using UnityEngine;

/// <summary>
/// The computer's side (modes 0 and 2). On its turn it flicks the cap best placed behind the ball
/// at the ball, towards the player's goal on the left.
/// </summary>
public class OpponentAI : MonoBehaviour {

    public static bool opponentCanShoot;

    /// <summary>
    /// Seconds the CPU thinks before its shot.
    /// </summary>
    private float thinkTime = 1f;

    private PlayerAI playerAI;
    private TurnManager turnManager;
    private Transform playerGoalCenter;

    void Start() {
        playerAI = GameObject.FindGameObjectWithTag("playerAI").GetComponent<PlayerAI>();
        turnManager = GameObject.Find("LevelHelpers").GetComponent<TurnManager>();
        playerGoalCenter = GameObject.Find("playerGoalCenter").transform;
    }

    /// <summary>
    /// Coroutine started by GlobalGameManager on the CPU's turn. It shoots once, unless the turn
    /// has gone in the meantime; TurnManager then passes the turn.
    /// </summary>
    internal IEnumerator shoot() {
        yield return new WaitForSeconds(thinkTime);
        if (!opponentCanShoot || GlobalGameManager.goalHappened) {
            yield break;
        }
        opponentCanShoot = false;

        // The nearest cap to the right of the ball can push it towards the left goal; only when
        // there is none does the nearest cap on the other side shoot.
        Vector3 ballPos = GameObject.FindGameObjectWithTag("ball").transform.position;
        GameObject shooter = null;
        float best = float.MaxValue;
        for (int i = 0; i < PlayerAI.player2Team.Length; i++) {
            Vector3 unitPos = PlayerAI.player2Team[i].transform.position;
            float distance = (ballPos - unitPos).sqrMagnitude;
            if (unitPos.x <= ballPos.x) {
                distance += 10000f;
            }
            if (distance < best) {
                best = distance;
                shooter = PlayerAI.player2Team[i];
            }
        }

        // Aimed at the ball, bent a little towards the goal, with a random drag distance.
        Vector3 toBall = (ballPos - shooter.transform.position).normalized;
        Vector3 toGoal = (playerGoalCenter.position - ballPos).normalized;
        Vector3 dir = toBall + toGoal * 0.25f;
        dir = new Vector3(dir.x, dir.y, 0f).normalized;
        float pull = Random.Range(1.5f, GlobalGameManager.maxDistance);

        GlobalGameManager.opponentsTurn = false;
        shooter.GetComponent<Rigidbody>().AddForce(dir * pull * playerController.shotForce * shooter.GetComponent<UnitStatLoader>().GetAttackFactor(), ForceMode.Impulse);
        turnManager.PollRigidbodies();
    }

    /// <summary>
    /// Moves the CPU caps into the formation, mirrored to the right half, as PlayerAI does for a
    /// human team.
    /// </summary>
    internal IEnumerator changeFormation(int formation, float time) {
        return playerAI.changeFormation(PlayerAI.player2Team, formation, time, -1);
    }
}
