/*
 * Sets up the main menu page. In Start it hooks click handlers onto the rate, full-version and
 * music buttons and picks which version layout to show. On every navigation to the page it logs an
 * analytics event, starts background music and rebuilds the Play button's target. The music toggle
 * and UpdateMusicButton both read the PlayBackgroundMusic option, which is the stored setting and
 * also decides the button's sprites.
 */
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using Assets.FenvilorLib.Unity3D.Pages;
using Flurry;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class MenuPage : PageBase
    {
        public List<UIButtonLockable> RateThisAppButtons;
        public GameObject FullVersionLayout;
        public GameObject LiteVersionLayout;
        public GameObject ButtonGetFullVersion;
        public PageBase TrainsMenuPage;
        public PageBase SelectGamePage;
        public GameObject ButtonPlay;
        public UIImageButtonSimple ButtonMusic;
        public GameObject ButtonMoreGames;
        protected override void Start()
        {
            base.Start();
            // Each rate button gets its own handler, and the native plugin is created anew on
            // every click rather than held by the page.
            foreach (UIButtonLockable button in RateThisAppButtons)
            {
                button.Click += (sender, args) =>
                {
                    INativePlugin nativePlugin = new NativePluginFactory().GetNativePlugin();
                    nativePlugin.RateThisApp();
                };
            }

            UIButtonSimple fullVersionButton = ButtonGetFullVersion.GetComponent<UIButtonSimple>();
            fullVersionButton.Click += (sender, args) =>
            {
                FullVersionHelper helper = new FullVersionHelper();
                helper.ShowPopUp(this);
            };

            // These two lines leave exactly one layout active. The external-links check below can
            // then hide both, so a full version with links off shows neither.
            FullVersionLayout.SetActive(ApplicationBase.Current.IsFullVersion);
            LiteVersionLayout.SetActive(!ApplicationBase.Current.IsFullVersion);

            if (!ApplicationBase.Current.ShowExternalLinks)
            {
                FullVersionLayout.SetActive(false);
                LiteVersionLayout.SetActive(false);
            }

            UpdateMusicButton();
            // The click component is added at runtime rather than expected on the object. Each
            // click flips the stored option, starts or stops music to match, and refreshes the
            // sprites.
            ButtonMusic.gameObject.AddComponent<UIButtonSimple>().Click += (sender, args) =>
            {
                Application.AppOptions.PlayBackgroundMusic = !Application.AppOptions.PlayBackgroundMusic;

                if (Application.AppOptions.PlayBackgroundMusic)
                {
                    Application.MediaPlayer.StartBackgroundMusic();
                }
                else
                {
                    Application.MediaPlayer.StopBackgroundMusic();
                }

                UpdateMusicButton();
            };
        }

        private void UpdateMusicButton()
        {
            // Normal and pressed sprite names are chosen as a pair from the option: on gives
            // music_up and music_down, off gives music_no_up and music_no_down.
            ButtonMusic.NormalSpriteName = Application.AppOptions.PlayBackgroundMusic
                                               ? "music_up"
                                               : "music_no_up";

            ButtonMusic.PressedSpriteName = Application.AppOptions.PlayBackgroundMusic
                                                ? "music_down"
                                                : "music_no_down";

            // The shown sprite is set directly so that it matches the new state right away.
            ButtonMusic.TargetUiSprite.spriteName = ButtonMusic.NormalSpriteName;
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            FlurryAgent.Instance.logEvent("Buttons menu: Started.");
            Application.MediaPlayer.StartBackgroundMusic();

            // The Play target is recomputed on every navigation, so it follows the value
            // NeedShowTrainMenu returns at that moment.
            SetPlayNavigation();
        }

        private void SetPlayNavigation()
        {
            // DestroyImmediate removes any existing navigation component before the replacement is
            // added. Destroy would only remove it at the end of the frame, leaving two on the
            // object in the meantime.
            UIButtonNavigateTo uibut = ButtonPlay.GetComponent<UIButtonNavigateTo>();
            if (uibut != null)
                DestroyImmediate(uibut);
            uibut = ButtonPlay.AddComponent<UIButtonNavigateTo>();
            bool needShowTrainMenu = Application.AppOptions.NeedShowTrainMenu();
            if (needShowTrainMenu)
            {
                uibut.TargetPanel = TrainsMenuPage.gameObject;
            }
            else
            {
                uibut.TargetPanel = SelectGamePage.gameObject;
            }
        }
    }
}
