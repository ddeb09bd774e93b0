using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;

namespace Assets.FenvilorLib.Unity3D.Popup
{
    /// <summary>
    /// Holds the game's notifications and shows the pending ones over the current page.
    /// </summary>
    public class PromoNotifyManager
    {
        public PromoNotifyManager()
        {
            Notifications = new List<NotificationBase>();
        }

        public List<NotificationBase> Notifications { get; private set; }

        public void ShowPopUps()
        {
            var navigation = ApplicationBase.NavigationController;
            foreach (NotificationBase notification in Notifications)
            {
                notification.ShowIfPending(navigation.Pages[navigation.CurrentPageIndex]);
            }
        }
    }
}
