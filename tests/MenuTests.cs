/*
 * Checks the start menu, the music switch and the rate button, plus the full-version offer and its
 * billing hand-off. It covers the game picker's locks, the train menu, the more-games list, and
 * the settings and letter recordings that survive a restart. Each test starts a TestGame,
 * sometimes after seeding a purchase or options in its callback, then drives taps, holds and
 * waits. It reads page names, object states and the text log of sounds and device calls. Restart
 * reloads the game on the same stored settings, which is how the tests show persistence.
 */
using System.Globalization;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.Scripts;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 1 to 6 and 13: the start, the menu, the full-version offer, the game picker, the train
    /// menu, more games and the progress kept across runs.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void StartOpensTheMenuAndPlayOpensTheGamePicker()
        {
            using (var game = new TestGame())
            {
                // A fresh, unbought game opens on MenuPage with background music and the lite
                // layout.
                Assert.Equal("MenuPage", game.CurrentPage);
                Assert.Contains("sound: play Sounds/voices/BackgroundMusic", game.Output);
                Assert.True(game.Find("MenuPage/LiteVersionLayout").activeInHierarchy);
                Assert.False(game.Find("MenuPage/FullVersionLayout").activeInHierarchy);

                game.Do("tap ButtonPlay");
                Assert.Equal("SelectGamePage", game.CurrentPage);
                // The picker's badges button stays hidden in this first run.
                Assert.False(game.Find("SelectGamePage/ButtonBadges").activeSelf);
            }
        }

        [Fact]
        public void MusicButtonTurnsTheMusicOffForGood()
        {
            using (var game = new TestGame())
            {
                // Turning the music off stops it and changes the button sprite. After Restart the
                // music stays silent and the sprite stays off until the button is tapped again.
                game.Do("tap ButtonMusic");
                Assert.Contains("sound: stop Sounds/voices/BackgroundMusic", game.Output);
                Assert.Equal("music_no_up", game.Find("ButtonMusic").GetComponent<UISprite>().spriteName);

                game.ClearOutput();
                game.Restart();
                Assert.Equal("MenuPage", game.CurrentPage);
                Assert.DoesNotContain("BackgroundMusic", game.Output);
                Assert.Equal("music_no_up", game.Find("ButtonMusic").GetComponent<UISprite>().spriteName);

                game.Do("tap ButtonMusic");
                Assert.Contains("sound: play Sounds/voices/BackgroundMusic", game.Output);
                Assert.Equal("music_up", game.Find("ButtonMusic").GetComponent<UISprite>().spriteName);
            }
        }

        [Fact]
        public void RateButtonAsksTheDeviceOnlyWhenHeldTwoSeconds()
        {
            using (var game = new TestGame())
            {
                // Neither a tap nor a 1.5 s hold calls the device; only a hold past 2 s, here 2.1
                // s, does.
                game.Do("tap LiteVersionLayout/ButtonRate\nhold LiteVersionLayout/ButtonRate 1500");
                Assert.DoesNotContain("device: RateThisApp", game.Output);

                game.Do("hold LiteVersionLayout/ButtonRate 2100");
                Assert.Contains("device: RateThisApp", game.Output);
            }
        }

        [Fact]
        public void FullVersionOfferGoesToBillingWhichLeavesTheGameLite()
        {
            using (var game = new TestGame())
            {
                // The 100 ms wait gives the offer popup time to appear before it is checked.
                game.Do("tap ButtonGetFullVersion\nwait 100");
                Assert.True(game.Find("ImagePopUp").activeInHierarchy);

                // A plain tap on Yes shows a banner instead of buying; only the long hold reaches
                // the device's BuyFullVersion call.
                game.Do("tap ImagePopUp/YesButton");
                Assert.DoesNotContain("device: BuyFullVersion", game.Output);
                Assert.True(game.Find("ImagePopUp/YesButton/Banner").activeInHierarchy);

                game.Do("hold ImagePopUp/YesButton 2100\nwait 100");
                Assert.Contains("device: BuyFullVersion", game.Output);
                Assert.False(game.Find("ImagePopUp").activeInHierarchy);
                // The billing call closes the popup but does not switch the game to the full
                // version on its own.
                Assert.False(ApplicationBase.Current.IsFullVersion);
                Assert.Equal("MenuPage", game.CurrentPage);

                // Cancel closes a reopened offer, and Play still opens the picker.
                game.Do("tap ButtonGetFullVersion\nwait 100\ntap ImagePopUp/CancelButton\nwait 100");
                Assert.False(game.Find("ImagePopUp").activeInHierarchy);
                game.Do("tap ButtonPlay");
                Assert.Equal("SelectGamePage", game.CurrentPage);
            }
        }

        [Fact]
        public void GamePickerLocksActivitiesTwoToFiveInTheLiteVersion()
        {
            using (var game = new TestGame())
            {
                // In the lite version a locked activity opens the offer popup instead of its page,
                // while ConnectTheDots opens normally.
                game.Do("tap ButtonPlay\nwait 100\ntap SelectLetterPageButton\nwait 100");
                Assert.Equal("SelectGamePage", game.CurrentPage);
                Assert.True(game.Find("ImagePopUp").activeInHierarchy);

                game.Do("tap ImagePopUp/CancelButton\nwait 100\ntap ConnectTheDotsButton\nwait 100");
                Assert.Equal("ConnectTheDotsPage", game.CurrentPage);
            }
        }

        [Fact]
        public void PurchasedGameOpensEveryActivityAndTheFullLayout()
        {
            // Marking the purchase before the game starts gives the full layout and opens a paid
            // activity.
            using (var game = new TestGame(() => Device.DeviceNativePlugin.MarkPurchased()))
            {
                Assert.True(game.Find("MenuPage/FullVersionLayout").activeInHierarchy);
                Assert.False(game.Find("MenuPage/LiteVersionLayout").activeInHierarchy);
                game.Do("tap ButtonPlay\nwait 100\ntap SortBoxesPageButton\nwait 100");
                Assert.Equal("SortBoxesPage", game.CurrentPage);
            }
        }

        [Fact]
        public void TrainMenuStoresTheChosenEngineAndKeepsLockedOnesShut()
        {
            // Enabling engine 2 in the setup makes Play open the train menu instead of the game
            // picker.
            using (var game = new TestGame(() => new OptionsProvider { MenuEnabledTrain2 = true }))
            {
                game.Do("tap ButtonPlay\nwait 100");
                Assert.Equal("SelectTrainPage", game.CurrentPage);

                // A locked engine plays the locked sound and the menu stays open.
                game.Do("tap Train3\nwait 100");
                Assert.Contains("sound: play Sounds/effects/train_locked", game.Output);
                Assert.Equal("SelectTrainPage", game.CurrentPage);

                game.Do("tap Train2\nwait 100");
                Assert.Equal("SelectGamePage", game.CurrentPage);

                // Both the chosen engine and the unlocked engine come back after Restart.
                game.Restart();
                Assert.Equal(2, Application.AppOptions.MenuSelectedTrain);
                Assert.True(Application.AppOptions.MenuEnabledTrain2);
            }
        }

        [Fact]
        public void NewEngineIsUnlockedOnItsButtonAndBackLeadsToTheMenu()
        {
            using (var game = new TestGame(() => new OptionsProvider { MenuEnabledTrain2 = true }))
            {
                game.Do("tap ButtonPlay\nwait 100\ntap Train1\nwait 100\ntap ConnectTheDotsButton\nwait 100");
                // A pending new engine 3 is shown when the train menu opens. After 3 s the pending
                // value is back to 0 and engine 3 shows its unlocked sprite.
                Application.AppOptions.NeedShowNewTrain = 3;
                ApplicationBase.NavigationController.NavitageTo(game.Scene.SelectTrain);
                game.Do("wait 3000");

                Assert.Equal(0, Application.AppOptions.NeedShowNewTrain);
                Assert.Equal("engine-3", game.Find("Train3").GetComponent<UISprite>().spriteName);
                game.Do("tap Train3\nwait 100");
                Assert.Equal("SelectGamePage", game.CurrentPage);
                Assert.Equal(3, Application.AppOptions.MenuSelectedTrain);

                // Two back steps from the picker must land on MenuPage.
                ApplicationBase.NavigationController.GoBack();
                ApplicationBase.NavigationController.GoBack();
                Assert.Equal("MenuPage", game.CurrentPage);
            }
        }

        [Fact]
        public void MoreGamesListIsMadeOnceAndOpensTheStoreOrTheApp()
        {
            using (var game = new TestGame())
            {
                // An app that is not installed is shown through ShowOtherApp. Once the device
                // reports it as installed, the same entry starts it through RunOtherApp.
                game.Do("tap ButtonMoreGames\nwait 100\ntap com.example.abc.numbers");
                Assert.Equal("MoreGamesPage", game.CurrentPage);
                Assert.Contains("device: ShowOtherApp com.example.abc.numbers", game.Output);

                Device.DeviceNativePlugin.AddInstalledApp("com.example.abc.numbers");
                game.Do("tap MoreGamesPage/HomeButton\nwait 100\ntap ButtonMoreGames\nwait 100\ntap com.example.abc.numbers");
                // Reopening the page must not build a second list, so exactly one list component
                // exists, inactive ones included.
                Assert.Single(game.Scene.MoreGames.GetComponentsInChildren<Assets.FenvilorLib.Unity3D.MoreGames.UIMoreGames>(true));
                Assert.Contains("device: RunOtherApp com.example.abc.numbers", game.Output);
            }
        }

        [Fact]
        public void SettingsComeBackWithTheirTypesAfterARestart()
        {
            using (var game = new TestGame())
            {
                // A char, a float and a bool option, each read back with the same value and type
                // after Restart; engine 5, never set, stays false.
                Application.AppOptions.SelectLetter_LastLetter = 'e';
                Application.AppOptions.ConnectWagonsSpeedCoeff = 1.4f;
                Application.AppOptions.MenuEnabledTrain4 = true;

                game.Restart();
                Assert.Equal('e', Application.AppOptions.SelectLetter_LastLetter);
                Assert.Equal(1.4f, Application.AppOptions.ConnectWagonsSpeedCoeff);
                Assert.True(Application.AppOptions.MenuEnabledTrain4);
                Assert.False(Application.AppOptions.MenuEnabledTrain5);
            }
        }

        [Fact]
        public void LetterZHasItsOwnRecordingOnlyInTheUnitedStates()
        {
            // The current culture is saved and restored in finally, so the switch to each tested
            // culture does not leak into other tests.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                foreach (var name in new[] { "en-US", "en-GB" })
                {
                    CultureInfo.CurrentCulture = new CultureInfo(name);
                    // Drops cached culture data so the new culture is read fresh before the game
                    // starts.
                    CultureInfo.CurrentCulture.ClearCachedData();
                    using (var game = new TestGame())
                    {
                        Application.MediaPlayer.SoundLetter('z');
                        string expected = name == "en-US" ? "z_US" : "z";
                        // The newline after the name keeps "z" from matching the start of "z_US".
                        Assert.Contains("sound: play Sounds/voices/letters/" + expected + System.Environment.NewLine, game.Output);
                    }
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentCulture.ClearCachedData();
            }
        }
    }
}
