/*
 * Plays the connect-wagons activity end to end through TestGame's scripted commands ("tap",
 * "drag", "wait"). It checks the page's objects under the ConnectWagonsPage/ prefix and the text
 * log of sounds, analytics and page changes. Each test seeds the purchase and PlayerPrefs in the
 * TestGame callback, then walks the rounds: intro voice, wagon hint, moving trains, wagons dragged
 * onto trains, Next. WaitFor clears the log and steps the game in 20 ms waits until a line
 * appears, returning the elapsed time so timings are asserted as ranges. Drag, SolveRows,
 * SolveAndNext and MissAndRestart build on it to play whole rounds, and the tests count those
 * calls to reach the set's last letter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 12: activity 5, connect wagons (behind the full-version purchase).
    /// </summary>
    public class ConnectWagonsTests
    {
        /// <summary>
        /// Prefix that Find adds to every path; tap commands for NextButton add it by hand, because
        /// the bare name alone is not used here.
        /// </summary>
        private const string Page = "ConnectWagonsPage/";
        /// <summary>
        /// The two rows; each has a Wagon, a LeftTrain and a RightTrain, and each of those carries
        /// a Letter child.
        /// </summary>
        private static readonly string[] Lines = { "TopLine", "BottomLine" };

        [Fact]
        public void WagonsOnTheirTrainsSolveTheLetterAndNextBringsTheNext()
        {
            // The callback marks the game bought and enables engine 4 in PlayerPrefs, so the game
            // can offer that engine when it reads its settings.
            using (var game = new TestGame(() =>
            {
                Device.DeviceNativePlugin.MarkPurchased();
                PlayerPrefs.SetInt("MenuEnabledTrain4Value", 1);
            }))
            {
                // Picks engine 4 and then the activity, which is why the bottom right train must
                // show the train-4 texture.
                game.Do("tap ButtonPlay\ntap Train4\ntap ConnectWagonsPageButton");
                Assert.Contains("analytics: activity_5_abcd", game.Output);
                Assert.Equal("Images/connect_wagons/trains/right/train-4", Find(game, "BottomLine/RightTrain").GetComponent<UITexture>().mainTexture.name);
                Vector3 slot = Find(game, "TopLine/LeftTrain/LetterContainer").transform.localPosition;
                // Both coordinates of the top left train's letter slot are compared in one
                // assertion by packing them into arrays.
                Assert.Equal(new[] { -62f, 125f }, new[] { slot.x, slot.y });
                // In every row the wagon starts on 'a' and exactly one of the two trains carries
                // 'a', so each row has one right and one wrong target.
                foreach (var line in Lines)
                {
                    Assert.Equal("a", Letter(game, line + "/Wagon"));
                    var trains = new[] { Letter(game, line + "/LeftTrain"), Letter(game, line + "/RightTrain") };
                    Assert.Single(trains, t => t == "a");
                }

                // The intro voice must start after 400 ms but by 600 ms after the page opens.
                game.Do("wait 400");
                Assert.DoesNotContain("Activity5_intro", game.Output);
                game.Do("wait 200");
                Assert.Contains("sound: play Sounds/voices/Activity5_intro", game.Output);

                // At 4 s the top wagon's hint plays (2 s clip); the trains wait for its end.
                game.Do("wait 3500");
                // The top wagon's hint animation runs during the hint clip and is switched off
                // once the trains start.
                Assert.True(Find(game, "TopLine/Wagon").GetComponent<Animator>().enabled);
                float start = X(game, "TopLine/LeftTrain");
                // The trains start about 2 s after the 3.5 s wait, which matches the end of the
                // hint clip.
                Assert.InRange(WaitFor(game, "start train animations", 3f), 1.8f, 2.2f);
                Assert.Contains("sound: play Sounds/effects/trainMoving_slow", game.Output);
                Assert.False(Find(game, "TopLine/Wagon").GetComponent<Animator>().enabled);

                // The wrong train only stops the wagon; the trains go on.
                Drag(game, "TopLine", false);
                // A smaller x on the left train shows that the trains kept moving left.
                Assert.True(X(game, "TopLine/LeftTrain") < start);
                // The wagon stays where it was dropped instead of returning to x 0.
                Assert.NotEqual(0f, X(game, "TopLine/Wagon"));
                Assert.DoesNotContain("Activity5_attach", game.Output);

                Drag(game, "TopLine", true);
                Assert.Contains("sound: play Sounds/effects/Activity5_attach", game.Output);
                // Record both rows' train positions after the attach. After 500 ms the solved top
                // row's trains stand still while the bottom row's trains keep moving left.
                float left = X(game, "TopLine/LeftTrain");
                float bottom = X(game, "BottomLine/LeftTrain");
                game.Do("wait 500");
                Assert.Equal(left, X(game, "TopLine/LeftTrain"));
                Assert.True(X(game, "BottomLine/LeftTrain") < bottom);
                // Next stays hidden while any row is unsolved.
                Assert.False(Find(game, "NextButton").activeSelf);

                // Solving the last row stops the moving-train sound, voices the letter from
                // phonics_5 and shows Next, all within 400 ms.
                Drag(game, "BottomLine", true);
                game.Do("wait 400");
                Assert.Contains("sound: stop Sounds/effects/trainMoving_slow", game.Output);
                Assert.Contains("sound: play Sounds/voices/phonics_5/a", game.Output);
                Assert.True(Find(game, "NextButton").activeSelf);

                // Next hides itself; the next round's trains start about 2 s later, with 'b' on
                // both wagons.
                game.Do("tap " + Page + "NextButton");
                Assert.False(Find(game, "NextButton").activeSelf);
                Assert.InRange(WaitFor(game, "start train animations", 3f), 1.9f, 2.2f);
                Assert.Equal(new[] { "b", "b" }, Lines.Select(l => Letter(game, l + "/Wagon")));
            }
        }

        [Fact]
        public void TrainsLeavingUnsolvedRestartTheRowAndTwoMissesSlowThemDown()
        {
            using (var game = new TestGame(() =>
            {
                Device.DeviceNativePlugin.MarkPurchased();
                // The speed coefficient is seeded at 1.3. The trains then run for 12 / coefficient
                // seconds, which is the value each MissAndRestart call receives.
                PlayerPrefs.SetFloat("ConnectWagonsSpeedCoeffValue", 1.3f);
            }))
            {
                game.Do("tap ButtonPlay\ntap ConnectWagonsPageButton");
                // The 7 s limit covers the intro and the hint before the first trains start.
                WaitFor(game, "start train animations", 7f);
                // One miss leaves the coefficient at 1.3, and the second lowers it to 1.1. The
                // third leaves 1.1, and the fourth gives 1.0, not 0.9, so the assertions expect it
                // to go no lower than 1.
                MissAndRestart(game, 12f / 1.3f);
                Assert.Equal(1.3f, PlayerPrefs.GetFloat("ConnectWagonsSpeedCoeffValue"), 3);
                MissAndRestart(game, 12f / 1.3f);
                Assert.Equal(1.1f, PlayerPrefs.GetFloat("ConnectWagonsSpeedCoeffValue"), 3);
                MissAndRestart(game, 12f / 1.1f);
                MissAndRestart(game, 12f / 1.1f);
                Assert.Equal(1f, PlayerPrefs.GetFloat("ConnectWagonsSpeedCoeffValue"), 3);
                // At coefficient 1 an unplayed round lasts about 12 s from the trains' start to
                // the restart shade.
                Assert.InRange(WaitFor(game, "ShowRestartAnimation", 13f), 11.9f, 12.1f);
            }
        }

        [Fact]
        public void TheSetsLastLetterShowsTheWhistleAndOpensTheBadgesAndTwoWinsSpeedUp()
        {
            using (var game = new TestGame(() =>
            {
                Device.DeviceNativePlugin.MarkPurchased();
                // Seeded at 1.7, two wins raise it to 1.9. After the fourth win it reads 2.0, not
                // 2.1, so the assertions expect a ceiling of 2.
                PlayerPrefs.SetFloat("ConnectWagonsSpeedCoeffValue", 1.7f);
            }))
            {
                game.Do("tap ButtonPlay\ntap ConnectWagonsPageButton");
                SolveAndNext(game);
                SolveAndNext(game);
                Assert.Equal(1.9f, PlayerPrefs.GetFloat("ConnectWagonsSpeedCoeffValue"), 3);
                SolveAndNext(game);
                SolveRows(game);
                // Three Next taps moved through a, b and c, so the fourth round shows 'd', the
                // set's last letter.
                Assert.Equal("d", Letter(game, "TopLine/Wagon"));
                Assert.Equal(2f, PlayerPrefs.GetFloat("ConnectWagonsSpeedCoeffValue"), 3);

                // Next on the set's last letter plays one of three badge voices and saves 'e' as
                // the next start. It shows the whistle overlay with Home hidden; the whistle
                // appears after 1.1 s and the badges page opens about 2 s later.
                game.Do("tap " + Page + "NextButton");
                Assert.Matches("sound: play Sounds/voices/won_badge[123]", game.Output);
                Assert.Equal("e", PlayerPrefs.GetString("ConnectWagons_LastLetterValue"));
                Assert.True(Find(game, "WhistleLayout").activeSelf);
                Assert.False(Find(game, "HomeButton").activeSelf);
                game.Do("wait 1100");
                Assert.True(Find(game, "Whistle").activeSelf);
                Assert.InRange(WaitFor(game, "page: BadgesPage", 3f), 1.7f, 2.1f);
            }
        }

        [Fact]
        public void AfterZTheFirstTimeEngineSixUnlocksAndTheTrainMenuOpens()
        {
            using (var game = new TestGame(() =>
            {
                Device.DeviceNativePlugin.MarkPurchased();
                // Starting from 'w', the four rounds are w, x, y and z.
                PlayerPrefs.SetString("ConnectWagons_LastLetterValue", "w");
            }))
            {
                game.Do("tap ButtonPlay\ntap ConnectWagonsPageButton");
                SolveAndNext(game);
                SolveAndNext(game);
                SolveAndNext(game);
                SolveRows(game);
                Assert.Equal("z", Letter(game, "BottomLine/Wagon"));

                // Finishing z plays the engine reward instead of a badge, enables engine 6 and
                // marks it to be shown as new. It wraps the saved letter back to 'a' and opens the
                // train menu after about 5.5 s instead of the badges page.
                game.Do("tap " + Page + "NextButton");
                Assert.Contains("sound: play Sounds/voices/won_engine", game.Output);
                Assert.DoesNotContain("won_badge", game.Output);
                Assert.Equal(1, PlayerPrefs.GetInt("MenuEnabledTrain6Value"));
                Assert.Equal(6, PlayerPrefs.GetInt("NeedShowNewTrainValue"));
                Assert.Equal("a", PlayerPrefs.GetString("ConnectWagons_LastLetterValue"));
                Assert.True(Find(game, "WhistleLayout").activeSelf);
                Assert.InRange(WaitFor(game, "page: SelectTrainPage", 6f), 5.4f, 5.6f);
                Assert.DoesNotContain("page: BadgesPage", game.Output);
            }
        }

        private static GameObject Find(TestGame game, string path)
        {
            return game.Find(Page + path);
        }

        /// <summary>
        /// The Letter child's sprite name is the letter itself, so the result compares directly
        /// with "a" or "b".
        /// </summary>
        private static string Letter(TestGame game, string path)
        {
            return Find(game, path + "/Letter").GetComponent<UISprite>().spriteName;
        }

        private static float X(TestGame game, string path)
        {
            return Find(game, path).transform.localPosition.x;
        }

        /// <summary>
        /// Drags the row's wagon towards the train with its letter, or towards the other one.
        /// </summary>
        private static void Drag(TestGame game, string line, bool toItsTrain)
        {
            // True when the left train carries the wagon's letter. A drag of -300 goes left:
            // toward the wagon's own train if that is the left one, or toward the wrong one if its
            // own train is on the right. Example: wagon 'a', left train 'a', toItsTrain false
            // gives true != false, so the wagon is dragged +300 toward the right train.
            bool left = Letter(game, line + "/LeftTrain") == Letter(game, line + "/Wagon");
            game.Do(string.Format("drag {0}{1}/Wagon {2} 0", Page, line, left == toItsTrain ? -300 : 300));
        }

        /// <summary>
        /// Runs the game until the output since the call holds the text; returns the game time taken.
        /// </summary>
        private static float WaitFor(TestGame game, string text, float maxSeconds)
        {
            // Clearing first means only log lines written after the call count, so a match left
            // over from an earlier round cannot end the wait.
            game.ClearOutput();
            int frames = 0;
            while (!game.Output.Contains(text))
            {
                // Fails with "no " plus the text once the limit is passed. The result is a count
                // of Engine.FixedStep units, one per 20 ms wait, so callers check it as a range.
                Assert.True(frames * Engine.FixedStep < maxSeconds, "no " + text);
                game.Do("wait 20");
                frames++;
            }
            return frames * Engine.FixedStep;
        }

        private static void SolveRows(TestGame game)
        {
            // The 7 s limit covers both the first round's intro and hint and the roughly 2 s gap
            // after Next.
            WaitFor(game, "start train animations", 7f);
            Drag(game, "TopLine", true);
            Drag(game, "BottomLine", true);
            // 500 ms gives the solved rows time to finish, so Next is showing before SolveAndNext
            // taps it.
            game.Do("wait 500");
        }

        private static void SolveAndNext(TestGame game)
        {
            SolveRows(game);
            game.Do("tap " + Page + "NextButton");
        }

        /// <summary>
        /// Drags both wagons onto the wrong trains (0.64 s each), waits for the trains (running for
        /// the given time) to leave and checks the restart: shade, reset rows, hint, trains again.
        /// </summary>
        private static void MissAndRestart(TestGame game, float trainSeconds)
        {
            Drag(game, "TopLine", false);
            Drag(game, "BottomLine", false);
            Assert.DoesNotContain("Activity5_attach", game.Output);
            // The two wrong drags have already used 1.28 s of the run. Example: 12 / 1.3 ≈ 9.23 s,
            // so the restart is expected after about 7.95 s, plus or minus 0.1.
            float left = trainSeconds - 1.28f;
            Assert.InRange(WaitFor(game, "ShowRestartAnimation", left + 1f), left - 0.1f, left + 0.1f);
            Assert.True(Find(game, "ShadowLayout").activeSelf);
            // The restart shade lasts about 2 s; then the hint voice plays, the trains start again
            // and the shade is gone.
            Assert.InRange(WaitFor(game, "start train animations", 3f), 1.9f, 2.1f);
            Assert.Contains("sound: play Sounds/voices/Activity5_hint", game.Output);
            Assert.False(Find(game, "ShadowLayout").activeSelf);
            // A restart resets every row: the wagon returns to x 0, the left train to -110
            // (compared rounded), and the same letter 'a' is kept.
            foreach (var line in Lines)
            {
                Assert.Equal(0f, X(game, line + "/Wagon"));
                Assert.Equal(-110f, X(game, line + "/LeftTrain"), 0);
                Assert.Equal("a", Letter(game, line + "/Wagon"));
            }
        }
    }
}
