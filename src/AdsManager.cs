/*
 * Wraps Heyzap interstitial, video and incentivized ads and links them to the Home scene's UI.
 * Each time a scene loads, the manager sets an in-home flag. On a Home load it also finds the
 * reward window, the loading panel, the panel's text and GameSystem by child index under named
 * canvases. ShowRewardedVideo installs a display listener, shows the loading panel and fetches an
 * ad. The listener shows the ad once it is available and, on completion, grants the reward picked
 * by an integer code. Update animates the loading dots and hides the panel after a timeout, and
 * each ad state updates GameSystem's viewing-ad flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Heyzap;
using UnityEngine.Events;

public class AdsManager : MonoBehaviour {

    /// <summary>
    /// The reward types that ShowRewardedVideo takes.
    /// </summary>
    public static class reason
    {
        /// <summary>
        /// Code 0 is the only named reward; ShowRewardedVideo also takes raw codes 1, 2 and 3 for
        /// the ticket, coin and match rewards.
        /// </summary>
        public const int x2Coins = 0;
    }

    [SerializeField]
    private GameObject loadAdPanel;

    [SerializeField]
    private GameSystem gs;

    [SerializeField]
    private Text loadingText;

    [SerializeField]
    private GameObject rewardWindow;

    private bool _inHome;

    private float lastChange;

    private float timeShowing;

    private float changeSpeed = 0.3f;

    // Use this for initialization
    void Start () {
        _inHome = true;
	}

    void OnEnable()
    {
        // Paired with OnDisable, so the scene handler is registered only while this component is
        // enabled.
        SceneManager.sceneLoaded += OnLoadedScene;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLoadedScene;
    }

    public void OnLoadedScene(Scene scene, LoadSceneMode mode)
    {   
        if(scene.name == "Home")
        {
            _inHome = true;
            // Children 11 and 16 of Canvas-TopBar, and the nested path to the text, must match the
            // scene hierarchy; reordering those children binds different objects.
            rewardWindow = GameObject.Find("Canvas-TopBar").transform.GetChild(11).gameObject;
            loadAdPanel = GameObject.Find("Canvas-TopBar").transform.GetChild(16).gameObject;
            loadingText = loadAdPanel.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>();
            gs = GameObject.Find("Canvas-Main").GetComponent<GameSystem>();
            // Clicking this button closes the reward window and removes the incentivized display
            // listener.
            rewardWindow.transform.GetChild(0).GetChild(4).GetComponent<Button>().onClick.AddListener(() => { ReceiveReward(); });
        }
        else
        {
            _inHome = false;
        }
    }

    public void ShowInterstitial()
    {
        // GetInt returns 0 for a missing key, so interstitials show unless NOADS is stored as
        // exactly 1.
        if (PlayerPrefs.GetInt("NOADS") != 1)
        {
            HZInterstitialAd.Show();
        }
    }

    public void FetchVideo()
    {
        HZVideoAd.Fetch();
    }

    public void ShowVideo()
    {
        HZVideoAd.Show();
    }

    public void ShowWindow()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    public void ShowRewardedVideo(int typeOfReward)
    {
        // Set a listener to learn when the video has finished.
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            if (adState.Equals("incentivized_result_complete"))
            {
                gs._viewingAd = false;
                // For example, code 2 adds 100 coins and passes (100, true) to RewardRecived; an
                // unmatched code grants nothing but still refreshes the bar and hides the panel.
                if (typeOfReward == reason.x2Coins)
                {
                    GameObject.Find("Canvas-Main").transform.GetChild(2).GetComponent<TournamentScript>().CollectRewardX2(true);
                }
                else if(typeOfReward == 1)
                {
                    MultiplayerParams.Instance.localPlayer.AddbilletesToPlayer(5);
                    gs.RewardRecived(5,false);
                }
                else if (typeOfReward == 2)
                {
                    MultiplayerParams.Instance.localPlayer.AddCoinsToPlayer(100,true);
                    gs.RewardRecived(100,true);
                }
                else if (typeOfReward == 3)
                {
                    gs.MatchReward(true);
                }
                TopBarScript.instance.UpdateBarData();
                loadAdPanel.SetActive(false);
                // The listener is removed by a coroutine 1.3 seconds later rather than inside this
                // callback.
                StartCoroutine(RemoveTheListener());
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                gs._viewingAd = false;
                gs.ShowNotification("Couldn't complete incetivized adv.");
                loadAdPanel.SetActive(false);
                StartCoroutine(RemoveTheListener());
            }
            if (adState.Equals("show"))
            {
                // The ad was shown.
                gs._viewingAd = true;
            }
            if (adState.Equals("available"))
            {
                // The ad was available to be shown.
                loadingText.text = "Loading ad";
                loadAdPanel.SetActive(true);
                gs._viewingAd = true;
                // Resetting both timestamps restarts Update's ten-second timeout and dot cadence
                // for the showing phase.
                timeShowing = Time.time;
                lastChange = Time.time;
                // The ad is shown from here, so the Fetch in ShowRewardedVideo leads to this
                // branch when content arrives.
                HZIncentivizedAd.Show();
            }
            if (adState.Equals("fetch-failed"))
            {
                
                // The content is not available to show for example because there 
                // is no internet connection.
                gs._viewingAd = false;
                gs.ShowNotification("Couldn't fetch adv.");
                loadAdPanel.SetActive(false);
            }
            if (adState.Equals("failed"))
            {
                // This is HIGHLY unlikely since fetch-failed will be called first.
                gs._viewingAd = false;
                gs.ShowNotification("Advertisement fill not available");
                loadAdPanel.SetActive(false);
            }
            // This runs after every state the listener receives, including show and available, not
            // only after results.
            MultiplayerParams.Instance.SetMatchState(0);
        };

        // The listener is set before Fetch, so the states that Fetch produces reach it.
        HZIncentivizedAd.SetDisplayListener(listener);
        loadingText.text = "Loading ad";
        loadAdPanel.SetActive(true);
        timeShowing = Time.time;
        HZIncentivizedAd.Fetch();
        gs._viewingAd = true;
    }

    private void Update()
    {
        // The panel and text fields are rebound only on Home loads, so the animation runs only
        // there.
        if (_inHome)
        {
            // Ticks every 0.3 seconds: "Loading ad" has 10 characters, gains a dot per tick up to
            // 13, then resets, giving a cycle of four ticks.
            if (loadAdPanel.activeInHierarchy && Time.time - lastChange >= changeSpeed)
            {
                if (loadingText.text.Length >= 13)
                {
                    loadingText.text = "Loading ad";
                }
                else
                {
                    loadingText.text += ".";
                }
                lastChange = Time.time;
                // The timeout is checked only on a tick, so the panel hides at the first tick at
                // least 10 seconds after timeShowing.
                if (Time.time - timeShowing >= 10f)
                {
                    loadAdPanel.SetActive(false);
                }
            }
        }
    }

    IEnumerator RemoveTheListener()
    {
        yield return new WaitForSeconds(1.3f);
        HZIncentivizedAd.RemoveDisplayListener();
    }

    internal void TryLoadAds()
    {
    }

    public void ReceiveReward()
    {
        rewardWindow.SetActive(false);
        HZIncentivizedAd.RemoveDisplayListener();
    }

    public void ShowTest()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    public void ShowTapdaqDebug()
    {
        Tapdaq.AdManager.LaunchMediationDebugger();
    }
}
