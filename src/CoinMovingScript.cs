/*
 * Loops an object along the line between StartObject and Target, or the other way when Reversed is
 * set, and snaps it back to its starting end whenever it gets close. Once maxTimeActive seconds
 * have passed since the last enable, the next arrival disables the object instead of starting
 * another pass.
 */
using UnityEngine;

public class CoinMovingScript : MonoBehaviour {

    public Transform StartObject;

    public Transform Target;

    public float speed;

    float startDist;

    public bool cantReset;

    Vector3 startPos;

    public bool Reversed;

    float timeActive;
    [SerializeField]
    float maxTimeActive;

    void OnEnable()
    {
        // The snap threshold is a tenth of this distance: with ends 10 units apart, the object
        // jumps back once it is within 1 unit.
        startDist = Vector3.Distance(StartObject.position, Target.position);
        timeActive = Time.time;
        cantReset = false;
        if (!Reversed)
        {
            startPos = StartObject.position;
        }
        else
        {
            startPos = Target.position;
        }
    }

    void OnDisable()
    {
        if (!Reversed)
        {
            startPos = StartObject.position;
        }
        else
        {
            startPos = Target.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Once set, cantReset holds until the object is enabled again.
        if (Time.time - timeActive >= maxTimeActive) {
            cantReset = true;
        }
        if (!Reversed)
        {
            // speed is a distance per frame, not per second, because MoveTowards is called once
            // per Update without Time.deltaTime.
            transform.position = Vector3.MoveTowards(transform.position, Target.position, speed);
            if (Vector3.Distance(transform.position, Target.position) < startDist * 0.1f)
            {
                transform.position = startPos;
                if (cantReset) {
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, StartObject.position, speed);
            if (Vector3.Distance(transform.position, StartObject.position) < startDist * 0.1f)
            {
                transform.position = startPos;
                if (cantReset) {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
