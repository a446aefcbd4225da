// Stands in for the Heyzap ads SDK: an ad fetch reports the ad available, Show reports it shown and
// then its result. Answers come on the next frame, as from the SDK. The test suite only logs.
// Test-facing: HZIncentivizedAd.FailNextFetch(), IncompleteNextShow().
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public static void Start(string publisher_id, int options)
        {
            Debug.Log("Heyzap: started");
        }

        public static void ShowMediationTestSuite()
        {
            Debug.Log("Heyzap: mediation test suite");
        }
    }

    public class HZInterstitialAd
    {
        public static void Fetch()
        {
            Debug.Log("Heyzap interstitial: available");
        }

        public static void Show()
        {
            Debug.Log("Heyzap interstitial: shown");
        }
    }

    public class HZVideoAd
    {
        public static void Fetch()
        {
            Debug.Log("Heyzap video: available");
        }

        public static void Show()
        {
            Debug.Log("Heyzap video: shown");
        }
    }

    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;
        static bool available, failNextFetch, incompleteNextShow;

        static HZIncentivizedAd()
        {
            Engine.OnReset += ResetStandIn;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void RemoveDisplayListener()
        {
            listener = null;
        }

        /// <summary>Next frame: "available", or "fetch-failed" after FailNextFetch.</summary>
        public static void Fetch()
        {
            bool fails = failNextFetch;
            failNextFetch = false;
            NextFrame.Run(() =>
            {
                available = !fails;
                Report(fails ? "fetch-failed" : "available");
            });
        }

        /// <summary>Next frame: "show", "incentivized_result_complete" (or "..._incomplete"), "hide"; "failed" with no ad fetched.</summary>
        public static void Show()
        {
            bool incomplete = incompleteNextShow;
            incompleteNextShow = false;
            NextFrame.Run(() =>
            {
                if (!available)
                {
                    Report("failed");
                    return;
                }
                available = false;
                Report("show");
                Report(incomplete ? "incentivized_result_incomplete" : "incentivized_result_complete");
                Report("hide");
            });
        }

        /// <summary>Test-facing: the next Fetch fails.</summary>
        public static void FailNextFetch()
        {
            failNextFetch = true;
        }

        /// <summary>Test-facing: the next Show is not watched to the end.</summary>
        public static void IncompleteNextShow()
        {
            incompleteNextShow = true;
        }

        public static void ResetStandIn()
        {
            listener = null;
            available = failNextFetch = incompleteNextShow = false;
        }

        static void Report(string adState)
        {
            Debug.Log("Heyzap incentivized: " + adState);
            if (listener != null) listener(adState, "default");
        }
    }
}
