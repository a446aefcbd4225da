/*
 * Holds the state of the in-match tutorial as a plain class, not a component. The constructor
 * switches the game mode to Tutorial and finds the tutorial canvas by name. tutorialStep then
 * picks the ball, enemy and player start positions, the animator trigger and the attempt counter
 * that grows. ContinueTutorial advances the step, and IsTutorialComplete reports true after four
 * advances.
 */
using UnityEngine;
using UnityEngine.UI;
public class TutorialManager {
    int tutorialStep;
    Animator tutoAnim;
    CanvasGroup cg;
    int intentosFase1, intentosFase2, intentosFase3, intentosFase4;
    public TutorialManager () {
        SetUpTutorial();
    }
    public void SetUpTutorial () {
        tutorialStep = 0;
        intentosFase1 = intentosFase2 = intentosFase3 = intentosFase4 = 0;
        MultiplayerParams.Instance.SetGameMode (MultiplayerParams.GameMode.Tutorial);
        // Setup needs objects named "TutorialCanvas" and "NewCanvas" in the loaded scene. The quit
        // dialog text sits in the first child of NewCanvas's sixth child.
        cg = GameObject.Find ("TutorialCanvas").GetComponent<CanvasGroup> ();
        tutoAnim = GameObject.Find ("TutorialCanvas").GetComponent<Animator> ();
        GameObject.Find("NewCanvas").transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "You're about to quit the tutorial.\nDo you really want to exit?";
    }

    public void ContinueTutorial () {
        tutorialStep++;
    }

    internal Vector3 GetBallPosition () {
        Vector3 ballPos = Vector3.zero;
        // Steps 0, 1 and 2 have fixed positions; step 3 and any later step share the last branch.
        if (tutorialStep == 0) {
            ballPos = new Vector3 (-11.6f, -.7f, -.97f);
        } else if (tutorialStep == 1) {
            ballPos = new Vector3 (-8.2f, -.7f, -.97f);
        } else if (tutorialStep == 2) {
            ballPos = new Vector3 (-7.56f, -6.37f, -.97f);
        } else {
            ballPos = new Vector3 (-10.17f, -8.09f, -.97f);
        }
        return ballPos;
    }

    internal Vector3 GetEnemyPosition () {
        Vector3 enemyPos = Vector3.zero;
        if (tutorialStep == 0) {
            enemyPos = new Vector3 (0, 0, 3.5f);
        } else if (tutorialStep == 1) {
            enemyPos = new Vector3 (-16, 1.28f, -.97f);
        } else if (tutorialStep == 2) {
            enemyPos = new Vector3 (-7.55f, -0.8f, -.97f);
        } else {
            enemyPos = new Vector3 (-16.97f, 1.86f, -.97f);
        }
        return enemyPos;
    }

    internal Vector3 GetPlayerPosition () {
        Vector3 playerPos = Vector3.zero;
        if (tutorialStep == 0) {
            playerPos = new Vector3 (-7.88f, -.7f, -.97f);
        } else if (tutorialStep == 1) {
            playerPos = new Vector3 (0f, -.7f, -.97f);
        } else if (tutorialStep == 2) {
            playerPos = new Vector3 (-2.91f, -.7f, -.97f);
        } else {
            playerPos = new Vector3 (-7.81f, -10.17f, -.97f);
        }
        return playerPos;
    }

    internal bool IsTutorialComplete () {
        return tutorialStep > 3;
    }

    internal void ShowTutorialStepAnimation () {
        cg.alpha = 1;
        // The trigger name follows the step, such as "step2", so the Animator needs a trigger for
        // each step shown.
        tutoAnim.SetTrigger ("step" + tutorialStep);

    }

    internal void AddIntento () {
        // Attempts are counted per step; step 3 and all later steps add to the fourth counter.
        if (tutorialStep == 0) {
            intentosFase1++;
        } else if (tutorialStep == 1) {
            intentosFase2++;
        } else if (tutorialStep == 2) {
            intentosFase3++;
        } else {
            intentosFase4++;
        }
    }
    internal void AcceptTutoStep () {
        // The step trigger is reset before "Accept" is set, so a pending step trigger cannot fire
        // again after acceptance.
        tutoAnim.ResetTrigger ("step" + tutorialStep);
        tutoAnim.SetTrigger ("Accept");
    }

    internal void SendTutorialEvents (int reason) {
        
    }

    internal void SetGroupAlpha (float safeDistance) {
        // Alpha falls as the distance grows: half of maxDistance gives 0.5, and maxDistance itself
        // gives 0.
        cg.alpha = 1 - (safeDistance / GlobalGameManager.maxDistance);
    }
}
