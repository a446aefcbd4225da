using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Heyzap;

/// <summary>
/// Sits next to GlobalGameManager. In an offline match it shows the pre-match interstitial when
/// one is allowed and then starts the match, once per scene; an online match starts by itself.
/// </summary>
public class InGameAdsManager : MonoBehaviour
{
    /// <summary>
    /// Offline matches played this session ("partidas"); the first one gets no interstitial.
    /// </summary>
    private static int partidas;

    private GlobalGameManager gm;

    /// <summary>
    /// Waits until the manager's own Start has placed the units and the ball.
    /// </summary>
    private IEnumerator Start()
    {
        gm = GetComponent<GlobalGameManager>();
        if (SceneManager.GetActiveScene().name == "MultiplayerScene")
        {
            yield break;
        }

        partidas++;
        yield return new WaitForSeconds(1.5f);

        if (partidas > 1 && CanShowAd())
        {
            HZInterstitialAd.Show();
        }
        gm.AdFinished();
    }

    public int GetPartidas()
    {
        return partidas;
    }

    /// <summary>
    /// The mission retry was declined: the interstitial if allowed, then back to Home.
    /// </summary>
    public void CheckChallengeAd()
    {
        if (CanShowAd())
        {
            HZInterstitialAd.Show();
        }
        gm.StartCoroutine("LeaveAfterInterstitial");
    }

    /// <summary>
    /// No ads in the tutorial, in the first session or once ads were bought away.
    /// </summary>
    private bool CanShowAd()
    {
        return GlobalGameManager.gameMode != MultiplayerParams.GameMode.Tutorial
            && !MultiplayerParams.Instance.IsFirstSession()
            && PlayerPrefs.GetInt("NOADS") != 1;
    }
}
