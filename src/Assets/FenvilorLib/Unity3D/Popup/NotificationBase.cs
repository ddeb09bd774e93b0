using Assets.FenvilorLib.Unity3D.LocalStorage;
using Assets.FenvilorLib.Unity3D.Pages;

namespace Assets.FenvilorLib.Unity3D.Popup
{
    /// <summary>
    /// A promo or notice shown as a popup by the PromoNotifyManager. An optional one is shown once:
    /// its showing is remembered in Options under Name + "Shown".
    /// </summary>
    public abstract class NotificationBase
    {
        /// <summary>
        /// Settings store shared by all notifications.
        /// </summary>
        public static OptionsProviderBase Options { get; set; }

        /// <summary>
        /// Settings key of the notification.
        /// </summary>
        protected abstract string Name { get; }

        protected abstract NotifyStatus Status { get; }

        /// <summary>
        /// Whether the notification has something to show now.
        /// </summary>
        protected abstract bool NeedShow();

        /// <summary>
        /// Opens the notification's popup over the page.
        /// </summary>
        protected abstract void Show(PageBase page);

        /// <summary>
        /// Shows the notification when it is needed and, if optional, not shown before.
        /// </summary>
        public void ShowIfPending(PageBase page)
        {
            string shownName = Name + "Shown";
            if (!NeedShow())
            {
                return;
            }

            if (Status == NotifyStatus.Optional && (bool)Options.GetValueOrDefault(shownName, false))
            {
                return;
            }

            Show(page);

            if (Status == NotifyStatus.Optional)
            {
                Options.Save(shownName, true);
            }
        }
    }
}
