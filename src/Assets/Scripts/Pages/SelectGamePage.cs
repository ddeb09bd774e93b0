/*
 * Runs the game-selection page. Start attaches lockable click components to the badges and
 * connect-the-dots buttons; each navigates to its page with its own arguments and logs the target
 * page name. Each visit logs an event, starts music, shows the badges button only when at least
 * one badge exists, and enables the blockable buttons only in the full version. Promo pop-ups wait
 * until navigation has completed, and leaving the page stops all sounds.
 */
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.Scripts.Pages.Badges;
using Assets.Scripts.Pages.ConnectTheDots;
using Flurry;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class SelectGamePage : PageBase
    {
        public List<UIButtonBlockable> BlockableButtons;
        public GameObject ButtonBadges;
        public PageBase BadgesPage;
        public BoxCollider ConnectTheDotsButton;
        public PageBase ConnectTheDotsPage;

        protected override void Start()
        {
            base.Start();

            // UseChildLock is turned off on both added buttons. Badges navigation passes false in
            // its arguments, while connect-the-dots passes true.
            var buttonBadges = ButtonBadges.AddComponent<UIButtonLockable>();
            buttonBadges.UseChildLock = false;
            buttonBadges.Click += delegate
                {
                    var prm = new BadgesPageNavigationArgs(false);
                    ApplicationBase.NavigationController.NavitageTo(BadgesPage, prm);
                    FlurryAgent.Instance.logEvent("Select game menu: Go to " + BadgesPage.name);
                };

            var buttonTheDots = ConnectTheDotsButton.gameObject.AddComponent<UIButtonLockable>();
            buttonTheDots.UseChildLock = false;
            buttonTheDots.Click += delegate
            {
                var prm = new ConnectTheDotsNavigationArgs(true);
                ApplicationBase.NavigationController.NavitageTo(ConnectTheDotsPage, prm);
                FlurryAgent.Instance.logEvent("Select game menu: Go to " + ConnectTheDotsPage.name);
            };
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            FlurryAgent.Instance.logEvent("Select game menu: Started.");

            Application.MediaPlayer.StartBackgroundMusic();

            // Badge visibility is re-evaluated on every visit: zero badges hides the button, and
            // one or more shows it.
            bool noZeroCrure = Application.AppOptions.GetBadges().Count > 0;

            ButtonBadges.SetActive(noZeroCrure);

            foreach (var blockableButton in BlockableButtons)
            {
                blockableButton.IsEnabled = ApplicationBase.Current.IsFullVersion;
            }
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();
            ApplicationBase.Current.PromoNotifyManager.ShowPopUps();
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            Application.MediaPlayer.StopAllSounds();
        }
    }
}
