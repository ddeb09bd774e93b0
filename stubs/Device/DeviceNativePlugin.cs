// Stand-in for the phone's native plugin (store, billing, locale, vibration): logs each call and
// answers from a little static state that tests may set through the stand-in-only members.
using System.Collections.Generic;
using System.Globalization;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using UnityEngine;

namespace Device
{
    /// <summary>
    /// The device side of INativePlugin. State is static because a new instance is made per call.
    /// By default no other app is installed, nothing is purchased and no promo code is accepted.
    /// </summary>
    public class DeviceNativePlugin : INativePlugin
    {
        private static readonly HashSet<string> _installedApps = new HashSet<string>();

        /// <summary>
        /// Whether the full version has been bought; only MarkPurchased sets it.
        /// </summary>
        public static bool Purchased { get; private set; }

        /// <summary>
        /// Stand-in only: makes the device report the app as installed.
        /// </summary>
        public static void AddInstalledApp(string appId)
        {
            _installedApps.Add(appId);
        }

        /// <summary>
        /// Stand-in only: makes the billing report the full version as bought.
        /// </summary>
        public static void MarkPurchased()
        {
            Purchased = true;
        }

        /// <summary>
        /// Stand-in only: back to no installed apps and no purchase.
        /// </summary>
        public static void Reset()
        {
            _installedApps.Clear();
            Purchased = false;
        }

        public void Vibrate(long milliseconds)
        {
            Debug.Log("device: Vibrate " + milliseconds);
        }

        public void RateThisApp()
        {
            Debug.Log("device: RateThisApp");
        }

        public void RunOtherApp(string appId)
        {
            Debug.Log("device: RunOtherApp " + appId);
        }

        public void ShowOtherApp(string appId)
        {
            Debug.Log("device: ShowOtherApp " + appId);
        }

        public void ShowPublisherApps()
        {
            Debug.Log("device: ShowPublisherApps");
        }

        public void ShowPublisherApps(string publisherName)
        {
            Debug.Log("device: ShowPublisherApps " + publisherName);
        }

        public uint CountInstalledApps(IEnumerable<string> appIds)
        {
            uint count = 0;
            foreach (string appId in appIds)
            {
                if (_installedApps.Contains(appId))
                {
                    count++;
                }
            }
            return count;
        }

        public bool IsAppInstalled(string appId)
        {
            return _installedApps.Contains(appId);
        }

        /// <summary>
        /// Two-letter region of the machine's culture, e.g. "US".
        /// </summary>
        public string Country()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        public string Language()
        {
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        public void CheckSubscriptionStatus()
        {
            Debug.Log("device: CheckSubscriptionStatus");
            AnswerSubscriptionStatus();
        }

        public bool IsActivatedByPromoCode()
        {
            return false;
        }

        public void ShowPromoCodeActivationDialog()
        {
            Debug.Log("device: ShowPromoCodeActivationDialog");
        }

        /// <summary>
        /// The purchase is not made here; the answer reports the current state (unpaid by default).
        /// </summary>
        public void BuyFullVersion()
        {
            Debug.Log("device: BuyFullVersion");
            AnswerSubscriptionStatus();
        }

        /// <summary>
        /// Answers as the native side does: a string message to the application object.
        /// </summary>
        private static void AnswerSubscriptionStatus()
        {
            ApplicationBase.Current.gameObject.SendMessage("OnSubscriptionStatus", Purchased ? "true" : "false");
        }
    }
}
