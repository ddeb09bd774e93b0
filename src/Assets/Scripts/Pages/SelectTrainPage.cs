/*
 * Shows the train selection menu, either playing the unlock animation for a newly earned train or
 * enabling each button from the saved unlock flags. When a new train was shown, it then makes this
 * page history entry 1 and the current page.
 */
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D;
using Assets.FenvilorLib.Unity3D.Pages;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class SelectTrainPage : PageBase
    {
        public bool NeedChangeHistory = false;

        public List<UIButtonTrain> ButtonTrains = new List<UIButtonTrain>();
        
        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            Application.MediaPlayer.StartBackgroundMusic();

            // Buttons 0 to 4 stand for trains 2 to 6, so NeedShowNewTrain 4 (set by
            // SelectLetterPage) gives index 2; the cleared value 0 gives -2 and no animation.
            int newTrainIndex = Application.AppOptions.NeedShowNewTrain - 2;
            // Cleared before use, so the unlock animation plays only once.
            Application.AppOptions.NeedShowNewTrain = 0;

            Debug.Log("newTrainIndex:" + newTrainIndex);
            if (newTrainIndex >= 0)
            {
                NeedChangeHistory = true;
                ButtonTrains[newTrainIndex].StartUnlockAnimation();
            }
            else
            {
                ButtonTrains[0].IsEnabled = Application.AppOptions.MenuEnabledTrain2;
                ButtonTrains[1].IsEnabled = Application.AppOptions.MenuEnabledTrain3;
                ButtonTrains[2].IsEnabled = Application.AppOptions.MenuEnabledTrain4;
                ButtonTrains[3].IsEnabled = Application.AppOptions.MenuEnabledTrain5;
                ButtonTrains[4].IsEnabled = Application.AppOptions.MenuEnabledTrain6;
            }
        }

        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();
            Flurry.FlurryAgent.Instance.logEvent("Train menu: Started.");
            Application.MediaPlayer.PlaySound("voices/Menu2");

            if (NeedChangeHistory)
            {
                NeedChangeHistory = false;
                // Puts this page in history slot 1 and makes it the current entry.
                NavigationController.Pages[1] = this;
                NavigationController.CurrentPageIndex = 1;
            }
        }


        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            Application.MediaPlayer.StopAllSounds();
        }
    }
}
