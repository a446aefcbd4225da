using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Home menu controller on "Canvas-Main": toasts and small windows, the loading screen, the start
/// of local matches and the win popup after a won match against the computer.
/// </summary>
public class GameSystem : MonoBehaviour
{
    /// <summary>
    /// True while an ad is on screen.
    /// </summary>
    public bool _viewingAd;

    [Header("Notification")]
    [SerializeField]
    private GameObject notification;
    [SerializeField]
    private Text notificationText;
    public float notificationTime = 2.5f;

    [Header("Windows")]
    [SerializeField]
    private GameObject noCurrencyWindow;
    [SerializeField]
    private Text noCurrencyText;
    [SerializeField]
    private GameObject rewardWindow;
    [SerializeField]
    private Text rewardText;
    [SerializeField]
    private GameObject connectionErrorWindow;
    [SerializeField]
    private LocalWindowSetup localWindow;
    [SerializeField]
    private PopUpWinController winPopUp;

    [Header("Menus")]
    [SerializeField]
    private ChapaMenuController chapaMenu;
    [SerializeField]
    private FormationMenuController formationMenu;
    [SerializeField]
    private GameObject newChapasBadge;

    private Animator loadingAnim;

    /// <summary>
    /// The saver loads once, in the first Home. Back from a match it has loaded already and lifts
    /// no loading screen, so it is lifted here; Start shows the loaded player.
    /// </summary>
    private void Awake()
    {
        loadingAnim = GameObject.Find("LoadingScreenCanvas").GetComponent<Animator>();
        if (DataSaver.Instance != null && DataSaver.Instance.rate != null)
        {
            loadingAnim.SetTrigger("Loaded");
        }
    }

    /// <summary>
    /// Back from a match the save is loaded already, so this Home's menus and bar show the loaded
    /// player once its objects are awake. A match won against the computer shows its reward popup once.
    /// </summary>
    private void Start()
    {
        if (DataSaver.Instance != null && DataSaver.Instance.rate != null)
        {
            PlayerLogged();
        }
        if (MultiplayerParams.Instance.GetMatchState() == 1)
        {
            winPopUp.ShowRewardWindow();
            MultiplayerParams.Instance.SetMatchState(0);
        }
    }

    public void ShowNotification(string text)
    {
        notificationText.text = text;
        notification.SetActive(true);
        CancelInvoke("HideNotification");
        Invoke("HideNotification", notificationTime);
    }

    private void HideNotification()
    {
        notification.SetActive(false);
    }

    /// <summary>
    /// The caller has already paid the reward; this only tells the player.
    /// </summary>
    public void RewardRecived(int amount, bool coins)
    {
        rewardText.text = "You have received " + amount.ToString("N0") + (coins ? " coins!" : " tickets!");
        rewardWindow.SetActive(true);
    }

    /// <summary>
    /// The rewarded ad after a win doubles the popup's reward.
    /// </summary>
    public void MatchReward(bool value)
    {
        if (value)
        {
            winPopUp.RewardedAdCompleted();
        }
    }

    public void NotEnoughCurrency(bool coins)
    {
        noCurrencyText.text = coins ? "You don't have enough coins!" : "You don't have enough tickets!";
        noCurrencyWindow.SetActive(true);
    }

    /// <summary>
    /// The server login has finished, so the menus show the loaded player.
    /// </summary>
    public void PlayerLogged()
    {
        chapaMenu.UpdateChapas();
        formationMenu.UpdateFormations();
        TopBarScript.instance.UpdateBarData();
        TopBarScript.instance.UpdatePlayerName();
    }

    public void FailOnConnect()
    {
        connectionErrorWindow.SetActive(true);
    }

    /// <summary>
    /// The local save is loaded: the loading screen goes, the menus and the bar show the loaded
    /// player and the daily calendar is checked, as the server login does.
    /// </summary>
    public void HideLoadingScreen()
    {
        loadingAnim.SetTrigger("Loaded");
        PlayerLogged();
        GameObject.Find("Canvas-TopBar").GetComponent<DailyRewardsSetup>().CheckDailyReward();
    }

    /// <summary>
    /// Called once the match settings are filled in.
    /// </summary>
    public void ShowLoadingScreen()
    {
        loadingAnim.SetTrigger("Loading");
        StartCoroutine(LoadLocalScene());
    }

    public void LoadLocal()
    {
        ShowLoadingScreen();
    }

    private IEnumerator LoadLocalScene()
    {
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("LocalScene");
    }

    /// <summary>
    /// Local match buttons: 0 against the computer, 1 against a friend. The window reads the mode
    /// when it is enabled, so it is enabled afresh.
    /// </summary>
    public void OpenLocalMatch(int mode)
    {
        MultiplayerParams.Instance.SetGameMode(mode);
        localWindow.gameObject.SetActive(false);
        localWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Play button of the local window. Against the computer the CPU's formation is drawn here and
    /// its cap by the window, which then loads the match.
    /// </summary>
    public void PlayLocal()
    {
        if (MultiplayerParams.Instance.GetGameMode() == MultiplayerParams.GameMode.VsCpu)
        {
            MultiplayerParams.Instance.SetFormationP2(localWindow.GetFormationp2());
            localWindow.GetP2Attributes();
        }
        else
        {
            LoadLocal();
        }
    }

    /// <summary>
    /// Shows the Tapdaq interstitial of a placement once it has loaded, unless ads were removed.
    /// </summary>
    public void LoadTapDaqInterstitial(string placement)
    {
        if (PlayerPrefs.GetInt("NOADS") != 1 && Tapdaq.AdManager.IsInitialised())
        {
            StartCoroutine(ShowTapdaqInterstitial(placement));
        }
    }

    private IEnumerator ShowTapdaqInterstitial(string placement)
    {
        Tapdaq.AdManager.LoadInterstitial(placement);
        float start = Time.time;
        while (!Tapdaq.AdManager.IsInterstitialReady(placement))
        {
            if (Time.time - start > 10f)
            {
                yield break;
            }
            yield return null;
        }
        Tapdaq.AdManager.ShowInterstitial(placement);
    }

    /// <summary>
    /// A pack has raised its caps: the catalogue shows the new levels, and its badge shows until
    /// each new cap is selected (the refresh reselects the current cap, which hides it if none).
    /// </summary>
    public void EnableNotifications()
    {
        newChapasBadge.SetActive(true);
        chapaMenu.UpdateChapas();
    }
}
