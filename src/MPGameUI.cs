/*
 * Drives the multiplayer waiting panel and countdown text. The panel is shown on start and while
 * waiting for the opponent, relabelled when the game can begin and updated with the seconds left,
 * then animated out and deactivated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MPGameUI : MonoBehaviour {

    [Space]
    [Header("In-game MP UI")]
    [SerializeField]
    private GameObject waitingPlayerPanel;

    public Text waitingText;
    public Text timerText;

    public GlobalGameManager gm;

    private float  waitingTime,
                    maxWaitingTime;

    private bool _waiting = false;

    private void Start()
    {
        _waiting = true;
        maxWaitingTime = 15;
        waitingTime = Time.time;
        waitingPlayerPanel.SetActive(true);
    }

    internal void GameCanBegin()
    {
        _waiting = false;
        waitingText.text = "Game starts in...";
    }

    internal void UpdateTime(float secondsLeft)
    {
        // N0 rounds to a whole number, so 2.4 shows "2".
        timerText.text = secondsLeft.ToString("N0");
    }

    internal void GameHasBegun()
    {
        waitingPlayerPanel.GetComponent<Animation>().Play("Out");
        StartCoroutine(DeactivateWaitingPanel());
    }

    /// <summary>
    /// The 0.95 s wait lets the "Out" animation play before the panel is deactivated.
    /// </summary>
    IEnumerator DeactivateWaitingPanel()
    {
        yield return new WaitForSeconds(.95f);
        waitingPlayerPanel.SetActive(false);
    }

    internal void WaitForOpponent()
    {
        waitingPlayerPanel.SetActive(true);
        waitingText.text = "Waiting for the opponent...";
    }
}
