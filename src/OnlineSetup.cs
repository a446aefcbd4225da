using UnityEngine;
using UnityEngine.UI;

public class OnlineSetup : MonoBehaviour {

    [SerializeField]
    private int modeNumber, cost, prize, goals, reqVictories;

    [SerializeField]
    private Text prizeText, costText, goalsText, reqVictoriesText;

    [SerializeField]
    private Image progressFiller, surpriseSobre;

    [SerializeField]
    private SobreOpeningManager sobreManager;

    [SerializeField]
    private VSWindow gameSetup;

    [SerializeField]
    private GameObject[] offers;

    [SerializeField]
    private ScrollSnapRect snapRect;

    private int wins;

    // Use this for initialization
    void Start ()
    {
        // The "N0" format adds group separators to the number.
        prizeText.text = prize.ToString("N0");
        costText.text = cost.ToString("N0");
        goalsText.text = goals.ToString() + " Goals";
        wins = 0;
        // The remainder of wins over reqVictories, e.g. 7 wins with 3 required shows "1/3";
        // reqVictories of zero throws a division error here.
        reqVictoriesText.text = (wins % reqVictories).ToString() + "/" + reqVictories.ToString();
        // The cast to float is needed, since integer division would leave the bar at 0 until it
        // was full.
        progressFiller.fillAmount = (float)(wins % reqVictories) / reqVictories;

    }

    public void ClickMode()
    {
    }
}
