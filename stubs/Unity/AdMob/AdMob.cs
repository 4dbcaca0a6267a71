// Stand-in for Prime31's AdMob plugin: interstitials and banners without an ad network. A request with a valid
// ad unit id "loads" an ad a frame later and raises the plugin's own events; showing one is logged and counted.
using System;
using UnityEngine;

namespace Prime31
{
    public enum AdMobBanner
    {
        SmartBanner
    }

    public enum AdMobLocation
    {
        BottomCenter
    }

    public static class AdMob
    {
        const string InvalidAdUnit = "invalid ad unit id";

        static bool interstitialReady;
        static int bannerRequest;

        public static event Action interstitialReceivedAdEvent;
        public static event Action<string> interstitialFailedToReceiveAdEvent;
        public static event Action receivedAdEvent;
        public static event Action<string> failedToReceiveAdEvent;

        /// <summary>The number of interstitials shown (for the host; emptied by EngineLoop.Reset).</summary>
        public static int interstitialsShown { get; private set; }

        /// <summary>Whether a banner is on the screen (for the host).</summary>
        public static bool bannerShowing { get; private set; }

        public static void setTestDevices(string[] testDevices)
        {
        }

        public static void setTagForChildDirectedTreatment(bool childDirected)
        {
        }

        static string AdUnit(string androidAdUnitId, string iosAdUnitId)
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? iosAdUnitId : androidAdUnitId;
        }

        static bool IsValid(string adUnitId)
        {
            return adUnitId != null && adUnitId.StartsWith("ca-app-pub-", StringComparison.Ordinal);
        }

        #region Interstitials

        public static void requestInterstitial(string androidAdUnitId, string iosAdUnitId)
        {
            string adUnitId = AdUnit(androidAdUnitId, iosAdUnitId);
            if (!IsValid(adUnitId))
            {
                EngineLoop.Later(delegate
                {
                    if (interstitialFailedToReceiveAdEvent != null)
                    {
                        interstitialFailedToReceiveAdEvent(InvalidAdUnit);
                    }
                });
                return;
            }
            EngineLoop.Later(delegate
            {
                interstitialReady = true;
                if (interstitialReceivedAdEvent != null)
                {
                    interstitialReceivedAdEvent();
                }
            });
        }

        public static bool isInterstitialReady()
        {
            return interstitialReady;
        }

        public static void displayInterstitial()
        {
            if (!interstitialReady)
            {
                return;
            }
            interstitialReady = false;
            interstitialsShown++;
            Debug.Log("AdMob: interstitial shown");
        }

        #endregion

        #region Banners

        public static void createBanner(string androidAdUnitId, string iosAdUnitId, AdMobBanner type, AdMobLocation location)
        {
            string adUnitId = AdUnit(androidAdUnitId, iosAdUnitId);
            int request = ++bannerRequest;
            bannerShowing = false;
            bool valid = IsValid(adUnitId);
            EngineLoop.Later(delegate
            {
                if (request != bannerRequest)
                {
                    return;
                }
                if (!valid)
                {
                    if (failedToReceiveAdEvent != null)
                    {
                        failedToReceiveAdEvent(InvalidAdUnit);
                    }
                    return;
                }
                bannerShowing = true;
                Debug.Log("AdMob: banner " + type + " shown at " + location);
                if (receivedAdEvent != null)
                {
                    receivedAdEvent();
                }
            });
        }

        public static void destroyBanner()
        {
            bannerRequest++;
            bannerShowing = false;
        }

        #endregion

        internal static void Reset()
        {
            destroyBanner();
            interstitialReady = false;
            interstitialsShown = 0;
            interstitialReceivedAdEvent = null;
            interstitialFailedToReceiveAdEvent = null;
            receivedAdEvent = null;
            failedToReceiveAdEvent = null;
        }
    }
}
