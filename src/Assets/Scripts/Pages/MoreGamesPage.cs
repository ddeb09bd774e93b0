/*
 * Shows the more-games list. The first navigation instantiates the list prefab as a child of the
 * page and initialises it, and later navigations reuse that instance. Every visit stops background
 * music.
 */
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.MoreGames;
using Assets.FenvilorLib.Unity3D.Pages;
using Flurry;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class MoreGamesPage : PageBase
    {
        private UIMoreGames _moreGames;

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            FlurryAgent.Instance.logEvent("Go to More Games page.");

            Application.MediaPlayer.StopBackgroundMusic();

            if (_moreGames != null)
            {
                return;
            }

            _moreGames = NGUITools.AddChild(gameObject, ApplicationBase.Current.MoreGamesPrefab)
                                  .GetComponent<UIMoreGames>();

            _moreGames.Init(true);
        }

        /// <summary>
        /// Once the list exists it is repositioned on every fixed step. Before the first navigation
        /// _moreGames is null and this does nothing.
        /// </summary>
        private void FixedUpdate()
        {
            if (_moreGames== null)
            {
                return;
            }
            _moreGames.ItemsList.OnReposition();
        }
    }
}
