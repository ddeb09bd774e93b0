/*
 * Declares the calls the game expects from a native plugin: vibration, store and other-app
 * actions, installed-app checks, country and language queries, and full-version and promo-code
 * handling.
 */
using System.Collections.Generic;

namespace Assets.FenvilorLib.Unity3D.NativePlugins
{
    public interface INativePlugin
    {
        void Vibrate(long milliseconds);
        void RateThisApp();
        void RunOtherApp(string appId);
        void ShowOtherApp(string appId);
        void ShowPublisherApps();
        void ShowPublisherApps(string publisherName);
        /// <returns>count of installed appIds</returns>
        uint CountInstalledApps(IEnumerable<string> appIds);
        bool IsAppInstalled(string appId);
        string Country ();
        string Language ();

        /// <summary>
        /// This returns nothing, so any subscription result has to reach callers some other way
        /// than this call.
        /// </summary>
        void CheckSubscriptionStatus ();
        bool IsActivatedByPromoCode ();
        void ShowPromoCodeActivationDialog ();
        void BuyFullVersion ();
    }
}
