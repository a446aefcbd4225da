/*
 * Moves an AI piece back onto the field after it lands in a goal area. The trigger handlers keep
 * it registered with the TurnManager only while it overlaps either goal trigger. Reset asks
 * UnitResetter for a random point on the half that matches the piece's x sign, turns collisions
 * off and slides the piece there over totalResetTime seconds. Start must run first, because it
 * caches the Rigidbody, the scaled radius and both helpers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIResetter : MonoBehaviour {

    private Rigidbody _rb;
    private bool _mustReset;
    private UnitResetter resetter;
    private bool _resetting;
    private Vector3 posToReset;
    private Vector3 origin;
    private float totalResetTime = 0.5f, timeReset;
    private float chapaRadius;
    private TurnManager turnManager;

    // Use this for initialization
    void Start ()
    {
        _rb = GetComponent<Rigidbody>();
        _mustReset = false;
        _resetting = false;
        chapaRadius = GetComponent<SphereCollider>().radius * transform.lossyScale.x;
        resetter = GameObject.Find("LevelHelpers").GetComponent<UnitResetter>();
        turnManager = GameObject.Find("LevelHelpers").GetComponent<TurnManager>();
    }

    public IEnumerator Reset()
    {
        ResetUnit();

        do
        {
            // Fraction of the glide elapsed; 0.25 s into a 0.5 s reset gives 0.5, which is
            // halfway. Vector3.Lerp clamps at 1, so the last frame lands exactly on the target.
            float lerp = (Time.time - timeReset) / totalResetTime;
            transform.position = Vector3.Lerp(origin, posToReset, lerp);

            if(lerp >= 1f)
            {
                _rb.detectCollisions = true;
                _resetting = false;
            }
            yield return new WaitForEndOfFrame();
        } while (_resetting);
    }

    void ResetUnit()
    {
        _mustReset = false;

        Vector2 newPoint = resetter.GetRandomPoint(transform.position.x < 0, chapaRadius);
        origin = transform.position;
        timeReset = Time.time;
        _rb.detectCollisions = false;

        posToReset = new Vector3(newPoint.x, newPoint.y, transform.position.z);

        _resetting = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("playerGoalTrigger") || other.CompareTag("opponentGoalTrigger"))
        {
            _mustReset = true;
            turnManager.AddAiUnitToReset(this);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("playerGoalTrigger") || other.CompareTag("opponentGoalTrigger"))
        {
            _mustReset = false;
            turnManager.RemoveAiUnitToReset(this);
        }
    }
}
