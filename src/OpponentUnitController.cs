using UnityEngine;

//Adds methods to the OpponentUnit gameObject : controls highlight around given unit

public class OpponentUnitController : MonoBehaviour {

    private bool canShowSelectionCircle;
    public GameObject selectionCircle;
    internal int unitIndex;

    void Awake()
    {
        canShowSelectionCircle = true; 
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so the ring hides as soon as the turn passes or a goal is scored,
        // and stays hidden throughout the celebration.
        if (GlobalGameManager.opponentsTurn == true && canShowSelectionCircle && GlobalGameManager.goalHappened == false)
        {
            selectionCircle.GetComponent<Renderer>().enabled = true; // Turn on TopCircle while opponent has control
        }
        else
        {
            selectionCircle.GetComponent<Renderer>().enabled = false; // Otherwise always have TopCircle off
        }
    }
}
