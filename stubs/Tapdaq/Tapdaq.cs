// Stands in for the Tapdaq ads SDK: Init succeeds and raises TapdaqConfigLoaded on the next frame; an
// interstitial load makes it ready on the next frame, Show logs it shown; the more-apps ad and the
// mediation debugger only log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tapdaq
{
    public class AdManager
    {
        static bool initialised;
        static readonly HashSet<string> readyInterstitials = new HashSet<string>();

        static AdManager()
        {
            Engine.OnReset += ResetStandIn;
        }

        public static void Init()
        {
            initialised = true;
            NextFrame.Run(TDCallbacks.RaiseConfigLoaded);
        }

        public static bool IsInitialised()
        {
            return initialised;
        }

        public static void LoadInterstitial(string tag)
        {
            NextFrame.Run(() => readyInterstitials.Add(tag));
        }

        public static bool IsInterstitialReady(string tag)
        {
            return readyInterstitials.Contains(tag);
        }

        public static void ShowInterstitial(string tag)
        {
            Debug.Log(readyInterstitials.Remove(tag) ? "Tapdaq interstitial " + tag + ": shown" : "Tapdaq interstitial " + tag + ": not ready");
        }

        public static void LoadMoreApps()
        {
            Debug.Log("Tapdaq: more apps loaded");
        }

        public static void LaunchMediationDebugger()
        {
            Debug.Log("Tapdaq: mediation debugger");
        }

        public static void ResetStandIn()
        {
            initialised = false;
            readyInterstitials.Clear();
            TDCallbacks.Clear();
        }
    }

    public class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;

        internal static void RaiseConfigLoaded()
        {
            if (TapdaqConfigLoaded != null) TapdaqConfigLoaded();
        }

        internal static void Clear()
        {
            TapdaqConfigLoaded = null;
        }
    }
}
