using UnityEngine;

public class UnitResetter : MonoBehaviour {

    public Transform playerGoalTop;
    public Transform playerGoalBot;

    public Transform opponentGoalTop;
    public Transform opponentGoalBot;

    Vector3 camPos;

    void Start () {

        camPos = Camera.main.transform.position;
	}

    /// <summary>
    /// Returns a point on the chosen goal line at a random height that the camera can see without a
    /// sphere of the given radius hitting anything.
    /// </summary>
    public Vector2 GetRandomPoint(bool fromPlayer, float radius) {
        Vector2 pos = Vector2.zero;

        if (fromPlayer) {
            pos = new Vector2(playerGoalTop.position.x, Random.Range(playerGoalBot.position.y, playerGoalTop.position.y));
        }
        else {
            pos = new Vector2(opponentGoalTop.position.x, Random.Range(opponentGoalBot.position.y, opponentGoalTop.position.y));
        }

        Vector3 point = new Vector3(pos.x, pos.y, 0f);
        RaycastHit camCast;
        // The cast runs from the camera and stops at the point, so only something in front of the
        // point draws again; with no clear spot the recursion never ends.
        if (Physics.SphereCast(camPos, radius, point - camPos, out camCast, (point - camPos).magnitude)) {
            Debug.Log("COLLISION CON: " + camCast.collider.gameObject.name);
            return GetRandomPoint(fromPlayer, radius);

        }
        else {
            return pos;
        }
    }
}
