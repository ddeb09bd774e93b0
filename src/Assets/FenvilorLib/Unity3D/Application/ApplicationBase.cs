using Assets.FenvilorLib.Unity3D.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.LocalStorage;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Popup;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Application
{
    /// <summary>
    /// Root behaviour of the game: holds the page navigation, the shared settings and the
    /// full-version state, and opens the start page when it wakes.
    /// </summary>
    public class ApplicationBase : MonoBehaviour
    {
        /// <summary>
        /// First page shown; it becomes history slot 0.
        /// </summary>
        public PageBase StartPage;
        public GameObject MoreGamesPrefab;
        public GameObject TextPopUpPrefab;
        public GameObject ImagePopUpPrefab;
        public bool ShowExternalLinks;
        public PromoNotifyManager PromoNotifyManager;

        public static ApplicationBase Current { get; protected set; }

        public static NavigationController NavigationController { get; private set; }

        public static FullVersionHelperBase FullVersionHelper { get; set; }

        public static OptionsProviderBase Options { get; set; }

        /// <summary>
        /// Hidden by the game's own typed settings.
        /// </summary>
        public static OptionsProviderBase AppOptions { get; set; }

        /// <summary>
        /// True only once the device's billing has reported the purchase.
        /// </summary>
        public bool IsFullVersion { get; private set; }

        /// <summary>
        /// Subclasses set Current and the settings before calling this. The purchase state is asked
        /// before the start page opens, so a device that answers at once is seen by that page.
        /// </summary>
        protected virtual void Awake()
        {
            NavigationController = new NavigationController();
            PromoNotifyManager = new PromoNotifyManager();
            new NativePluginFactory().GetNativePlugin().CheckSubscriptionStatus();
            NavigationController.NavitageTo(StartPage);
        }

        /// <summary>
        /// The device's answer to a purchase or status request, sent as a message with "true" or
        /// "false".
        /// </summary>
        private void OnSubscriptionStatus(string paid)
        {
            IsFullVersion = paid == "true";
        }
    }
}
