/*
 * Drives the single-player mission window. It shows the current mission, its reward and a row of
 * ten progress dots. It also pays out the reward and starts the mission match. Progress comes from
 * the stored mission number. The static missionDone flag switches the window to the "completed"
 * view of the previous mission with collect buttons enabled. Collecting runs two coroutines in
 * parallel: one pays coins in tenths, the other reveals the coin pool images. Afterwards
 * missionDone is cleared and the window moves on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TournamentScript : MonoBehaviour
{

    //...10 MISIONES
    [System.Serializable]
    public struct ChapasPos
    {
        [Range(-16, 16)]
        public float x;
        [Range(-9.5f, 8)]
        public float y;
    }

    [System.Serializable]
    public struct MissionChapas
    {
        /// <summary>
        /// Inspector ranges: 1 to 10 shots allowed, 1 to 5 own chapas.
        /// </summary>
        [Range(1,10)]
        public int maxShots;
        [Range(1, 5)]
        public int myChapas;
        public ChapasPos[] ChapaPos;
    }

    [SerializeField]
    private int progress;
    [SerializeField]
    private int currCup;
    [SerializeField]
    private int currReward;
    /// <summary>
    /// Base amount for GetTournamentReward.
    /// </summary>
    public int startReward;
    [SerializeField]
    MissionChapas[] ChapasData;

    [SerializeField]
    Image TrophyImg;
    /// <summary>
    /// One dot per mission within a cup, ten in all, as the modulo 10 in UpdateWindow assumes.
    /// </summary>
    [SerializeField]
    Image[] dots;
    [SerializeField]
    Image[] Pool;


    [SerializeField]
    Text titleText;
    [SerializeField]
    Text descriptionText;
    [SerializeField]
    Text rewardText;

    public Sprite[] cups;

    [SerializeField]
    Button playButton;
    [SerializeField]
    Button collectButton;

    [SerializeField]
    Button x2CollectButton;

    [SerializeField]
    Sprite completedDot;
    [SerializeField]
    Sprite activeDot;

    [SerializeField]
    GameObject[] offers;

    bool collectingCoins;


    bool isTournament;

    public ParticleSystem moneyParticles;

    [SerializeField]
    ChapaMenuController chapasMenu;

	[SerializeField]
	GameSystem gs;

    /// <summary>
    /// Static, so its value is shared across instances and scenes. While true, the window shows
    /// progress - 1 as completed.
    /// </summary>
    public static bool missionDone;

    bool isX2;

    // Use this for initialization
    void Start()
    {
        isTournament = false;
		// A stored mission of 0 is promoted to 1, so missions are 1-based from here on.
		if (MultiplayerParams.Instance.localPlayer.GetMission() == 0)
		{
			MultiplayerParams.Instance.localPlayer.SetMission(1);
		}
		
        progress = MultiplayerParams.Instance.localPlayer.GetMission();

		// Progress is capped at ChapasData.Length - 1, so the last entry of ChapasData is never
		// the one shown.
		if (progress >= ChapasData.Length)
		{
			progress = ChapasData.Length - 1;
		}

        SetupData();
        UpdateWindow();

		Heyzap.HZIncentivizedAd.Fetch();
    }

    public void CollectCoins()
    {
		StartCoroutine(UpdateWindowLater());
    }

    public void CollectCoinsx2()
    {

		// Looks up the ads manager by GameObject name and asks for a rewarded video.
		GameObject.Find("DataBaseManager").GetComponent<AdsManager>().ShowRewardedVideo(AdsManager.reason.x2Coins);
        
    }

	/// <summary>
	/// Handles the rewarded video result. Only true doubles the payout and starts the collect
	/// sequence; false just shows a message.
	/// </summary>
	public void CollectRewardX2(bool canCollect)
	{
		if (canCollect)
		{
			isX2 = true;
			StartCoroutine(UpdateWindowLater());
			
		}
		else
		{
			gs.ShowNotification("Couldn't complete incetivized adv.");
		}
	}

    /// <summary>
    /// Starts AddCoins without waiting for it, then reveals one pool image every 0.2 s. The
    /// caller's wait covers only this reveal, not the payout.
    /// </summary>
    IEnumerator StartCollecting()
    {

        StartCoroutine(AddCoins());

        for (int i = 0; i < Pool.Length; i++)
        {
            yield return new WaitForSeconds(0.2f);
            Pool[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Buttons are locked first so the reward cannot be collected twice during the sequence.
    /// </summary>
    IEnumerator UpdateWindowLater()
    {
        collectButton.GetComponent<Animation>().Play();
        x2CollectButton.GetComponent<Animation>().Play();

        playButton.GetComponent<Animation>().Play();

        collectButton.interactable = false;
        x2CollectButton.interactable = false;

        // Yielding the nested enumerator waits until every pool image is shown.
        yield return StartCollecting();
        yield return new WaitForSeconds(0.3f);
        collectButton.interactable = false;
        x2CollectButton.interactable = false;

        playButton.interactable = true;

        missionDone = false;
        UpdateWindow();
        // The rate window is offered only when the stored mission is 1.
        if ((MultiplayerParams.Instance.localPlayer.GetMission() - 1) == 0 && MultiplayerParams.Instance.localPlayer.GetMission() != 0)
        {
            if (DataSaver.Instance.rate.CheckShowWindow())
            {
                DataSaver.Instance.rate.ShowWindow();
            }
        }
    }

    /// <summary>
    /// Pays the reward in steps of currReward / 10, one every 0.1 s. For a reward of 500 the steps
    /// are 50 coins, 10 steps normally and 20 when doubled. Only the steps taken while fewer than
    /// 100 coins remain pass true as the second argument.
    /// </summary>
    IEnumerator AddCoins()
    {
        moneyParticles.Play();
        int remainingCoins = 0;
        if (!isX2)
        {
            remainingCoins = currReward;
        }
        else
        {
            remainingCoins = currReward * 2;
        }
        
        while(remainingCoins > 0)
        {
            yield return new WaitForSeconds(0.1f);
            if (remainingCoins < 100)
            {
                MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(currReward / 10, true);
            }
            else
            {
                MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(currReward / 10, false);
            }
            remainingCoins -= currReward / 10;
            rewardText.text = remainingCoins.ToString("N0");
        }
        
        // Offers the rate window for progress 1, 4, 7 and so on.
        if (((progress - 1) % 3) == 0 && progress != 0)
        {
            if (DataSaver.Instance.rate.CheckShowWindow())
            {
                DataSaver.Instance.rate.ShowWindow();
            }
        }

        // The reward is paid, so the window moves on to the next mission even when the coin pool
        // is still showing, and the collect buttons stay off.
        missionDone = false;
        SetupData();
        UpdateWindow();

        yield return new WaitForEndOfFrame();
        moneyParticles.Stop();
    }

    void SetupData()
    {
        currReward = GetChallengeReward();
    }

    //Calcula la recompensa en base al torneo actual.
    public int GetTournamentReward()
    {
        // Ten missions per cup, counted from 1 and clamped to 1 to 6. Mission 15 gives cup 2,
        // which pays startReward * 2.
        int cup = ((MultiplayerParams.Instance.localPlayer.GetMission() - 1) / 10) + 1;
        if (cup <= 0)
            cup = 1;

        if (cup > 6)
            cup = 6;

        return startReward * cup;

    }

    //Calcula la recompensa en base a la mision actual.
    public int GetChallengeReward()
    {
        // The cup of the mission the window shows: ten to a cup, missions 1 to 10 in cup 0.
        currCup = (progress - (missionDone ? 2 : 1)) / 10;

        if (currCup > 6)
            currCup = 6;

        // Cup 0 pays 500 and each cup adds 250. For progress 23 with missionDone false: (23 - 1) /
        // 10 = 2, so the reward is 1000. The cap of 6 means cups needs seven sprites.
        return 500 + (250 * currCup);
    }

    void UpdateWindow()
    {
        Debug.Log(progress);
        if (!missionDone)
        {
            titleText.text = "Mission " + progress.ToString();

            descriptionText.text = "Score 1 Goal with " + ChapasData[progress - 1].maxShots.ToString() + " Shots";
            rewardText.text = currReward.ToString("N0");

            collectButton.interactable = false;
            x2CollectButton.interactable = false;
            playButton.interactable = true;

            // Position inside the current cup. For progress 23 this is 2, so dots 0 and 1 are
            // marked completed and dot 2 becomes active.
            int CompletedMissions = (progress - 1) % 10;

            for (int i = 0; i < CompletedMissions; i++)
            {
                dots[i].sprite = completedDot;
            }

            dots[CompletedMissions].sprite = activeDot;
            dots[CompletedMissions].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            // The active dot is enlarged and given a ScaleAnimator each time the window refreshes.
            dots[CompletedMissions].gameObject.AddComponent<ScaleAnimator>();

            // Switches off the pulsing on the previous mission's dot, the last dot for the first
            // mission of a cup.
            if (dots[(CompletedMissions + 9) % 10].gameObject.GetComponent<ScaleAnimator>() != null)
            {
                dots[(CompletedMissions + 9) % 10].gameObject.GetComponent<ScaleAnimator>().enabled = false;
            }

            dots[(CompletedMissions + 9) % 10].transform.localScale = Vector3.one;

            TrophyImg.sprite = cups[currCup];
        }
        else
        {
            titleText.text = "Mission " + (progress - 1).ToString() + " (Completed)";

            // The completed view reads the data for mission progress - 1, which sits at array
            // index progress - 2.
            descriptionText.text = "Score 1 Goal with " + ChapasData[progress - 2].maxShots.ToString() + " Shots";
            rewardText.text = currReward.ToString("N0");

            collectButton.interactable = true;
            x2CollectButton.interactable = true;
            playButton.interactable = false;

            int CompletedMissions = (progress - 2) % 10;

            for (int i = 0; i < CompletedMissions; i++)
            {
                dots[i].sprite = completedDot;
            }
            // Keeps the index inside the dot array before it is used.
            if (CompletedMissions >= dots.Length)
            {
                CompletedMissions = dots.Length - 1;
            }

            dots[CompletedMissions].sprite = activeDot;
            dots[CompletedMissions].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            dots[CompletedMissions].gameObject.AddComponent<ScaleAnimator>();

            TrophyImg.sprite = cups[currCup];
        }
    }

    public void SendChapasDataToGame()
    {
        if (!isTournament)
        {
            // The player's selected chapa is P1. The opponent is any entry of ChapasArray, since
            // the exclusive upper bound still covers the last index.
            ChapaMenu myChapa = chapasMenu.ChapasArray[MultiplayerParams.Instance.localPlayer.GetSelectedChapa()];
            MultiplayerParams.Instance.SetChapaP1(myChapa.GetChapaAttributes(0));
            MultiplayerParams.Instance.SetDesignP1(myChapa._Base.sprite, myChapa._Design.sprite, myChapa._Design2.sprite);

            ChapaMenu opChapa = chapasMenu.ChapasArray[UnityEngine.Random.Range(0, chapasMenu.ChapasArray.Length)];
            MultiplayerParams.Instance.SetChapaP2(opChapa.GetChapaAttributes(0));
            MultiplayerParams.Instance.SetDesignP2(opChapa._Base.sprite, opChapa._Design.sprite, opChapa._Design2.sprite);


            // The stored mission number is 1-based, as UpdateWindow shows it.
            MultiplayerParams.Instance.SetCurrentMission(ChapasData[MultiplayerParams.Instance.localPlayer.GetMission() - 1]);
            MultiplayerParams.Instance.SetGameMode(MultiplayerParams.GameMode.OfflineMission);
            gs.ShowLoadingScreen();
        }
        else
        {
            // Tournament play sets a two-goal match and hands over to the tournament window
            // through the parent Animator.
            MultiplayerParams.Instance.SetMatchGoals(2);
            transform.parent.GetComponent<Animator>().SetTrigger("TournamentWindow");
            TournamentController.tournamentState = -1;
        }
    }

    public void PlayTournament()
    {
        TournamentController.tournamentState = -1;
    }
}
