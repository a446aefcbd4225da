using UnityEngine;

/// <summary>
/// On the ball's root: reports goals to the game manager and hands the ball's hits to the
/// BallRotator on its first child.
/// </summary>
public class ballColliderManager : MonoBehaviour
{
    private GlobalGameManager gm;
    private BallRotator ballRotator;

    void Start()
    {
        gm = GameObject.Find("_GameController").GetComponent<GlobalGameManager>();
        ballRotator = transform.GetChild(0).GetComponent<BallRotator>();
    }

    /// <summary>
    /// The right-hand goal is the one P1 attacks, so a ball in it is P1's goal (0) and a ball in
    /// the left-hand one is P2's (1). Online only the master acts on it (GoalScored).
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("opponentGoalTrigger"))
        {
            gm.GoalScored(0);
        }
        else if (other.CompareTag("playerGoalTrigger"))
        {
            gm.GoalScored(1);
        }
        else if (other.CompareTag("corner"))
        {
            ballRotator.ContactWithCorner();
        }
    }

    void OnCollisionEnter(Collision other)
    {
        ballRotator.CanPollParent();
        if (other.gameObject.CompareTag("wall"))
        {
            ballRotator.SendContactPointWithWall();
            ballRotator.ApplyEffectForce(other.contacts[0].point);
        }
        else if (other.gameObject.GetComponent<UnitStatLoader>())
        {
            // Every cap carries a UnitStatLoader; the cap's own speed decides the spin.
            ballRotator.SendContactPointWithUnit(other.contacts[0].point, other.gameObject.GetComponent<Rigidbody>().velocity);
        }
    }
}
