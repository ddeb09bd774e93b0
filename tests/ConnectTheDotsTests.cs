/*
 * Plays activity 1 in a TestGame from script strings. OpenActivity enters ConnectTheDotsPage from
 * the menu, DrawAllDots presses on the first child of LayoutDots and moves through each next one
 * before lifting, and WaitForTheRide covers the train's route. Touch and Centre turn an object's
 * screen centre into one pointer command. Setup callbacks seed options such as
 * ConnectDots_TaskIndex and ConnectDots_IntroNeedPlay. The checks read sound lines from
 * game.Output, sprite names, which objects are active and the options read back through a new
 * OptionsProvider.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.Scripts;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 8: activity 1, connect the dots.
    /// </summary>
    public class ConnectTheDotsTests
    {
        private const string OpenActivity = "tap ButtonPlay\nwait 500\ntap ConnectTheDotsButton\nwait 500";

        /// <summary>
        /// Long enough for the horn, the whole route with its 5 s stops and the closing horn.
        /// </summary>
        private const string WaitForTheRide = "wait 80000";

        [Fact]
        public void DrawingTheRouteDrivesTheTrainAndNextOpensTheBadges()
        {
            using (var game = new TestGame())
            {
                game.Do(OpenActivity);
                Assert.Equal("ConnectTheDotsPage", game.CurrentPage);
                DrawAllDots(game);
                // 16 dots: 15 joined segments raise the rails' red from 9/255 by 10/255 each.
                Assert.Equal(159f / 255f, game.Scene.ConnectTheDots.RailsMaterial.GetColor("_Color").r, 4);
                Assert.Contains("sound: play Sounds/effects/Horn", game.Output);

                game.Do(WaitForTheRide);
                string output = game.Output;
                // IndexOf gives -1 for a missing line, so 0 < a fails if station a was never
                // announced. The chained comparisons then fix the order a, b, c, d.
                int a = output.IndexOf("sound: play Sounds/voices/letters/a");
                int b = output.IndexOf("sound: play Sounds/voices/letters/b");
                int c = output.IndexOf("sound: play Sounds/voices/letters/c");
                int d = output.IndexOf("sound: play Sounds/voices/letters/d");
                Assert.True(0 < a && a < b && b < c && c < d, "stations announced in route order");
                Assert.Contains("Train animation finished", output);
                Assert.True(game.Find("ConnectTheDotsPage/NextButton").activeInHierarchy);

                // A tapped station sounds its letter and lights its board; a tap while the letter
                // still sounds is ignored.
                game.ClearOutput();
                // Letter b is still sounding when board-c-off is tapped, so that second tap is
                // dropped.
                game.Do("tap station-b\ntap board-c-off\nwait 40");
                Assert.Contains("sound: play Sounds/voices/letters/b", game.Output);
                Assert.DoesNotContain("letters/c", game.Output);
                Assert.Equal("board-b-on", game.Find("board-b-off").GetComponent<UISprite>().spriteName);
                // A real one-second pause, on top of the game waits, comes before the next tap,
                // which is then expected to be accepted once letter b has finished.
                Thread.Sleep(1000);
                game.Do("tap board-c-off\nwait 1500");
                Assert.Contains("sound: play Sounds/voices/letters/c", game.Output);
                // By now letter c has played and board b has gone back to its off sprite.
                Assert.Equal("board-b-off", game.Find("board-b-off").GetComponent<UISprite>().spriteName);

                // Next rewards the finished task: the whistle shows, won_badge1 plays and the
                // saved task index advances to 1. After 5.5 s more, the badges page opens.
                game.Do("tap ConnectTheDotsPage/NextButton\nwait 1100");
                Assert.True(game.Find("AchievementLayout/Whistle").activeInHierarchy);
                Assert.Contains("sound: play Sounds/voices/won_badge1", game.Output);
                Assert.Equal(1, new OptionsProvider().ConnectDots_TaskIndex);
                game.Do("wait 5500");
                Assert.Equal("BadgesPage", game.CurrentPage);
            }
        }

        [Fact]
        public void OnlyTheNextDotJoinsAndLiftingShrinksTheLine()
        {
            // With ConnectDots_IntroNeedPlay false the visit counts as a later one, with only the
            // short intro.
            using (var game = new TestGame(() => new OptionsProvider().ConnectDots_IntroNeedPlay = false))
            {
                game.Do(OpenActivity);
                Vector2 dot0 = Centre(game, "dot_normal_0");
                Vector2 dot1 = Centre(game, "dot_normal_1");
                Vector2 dot2 = Centre(game, "dot_normal_2");
                // Dot 1 is highlighted as the next dot to join.
                Assert.Equal("dot_highlighted", game.Find("dot_normal_1").GetComponent<UISprite>().spriteName);

                // Around dot 1 to dot 2: nothing joins, the line follows the finger.
                game.Do(Touch("down", dot0) + Touch("move", new Vector2(dot0.x + 100f, dot0.y + 150f)) + Touch("move", dot2) + "wait 40");
                Assert.DoesNotContain("effects/click", game.Output);
                Assert.True(game.Find("LineTexture").GetComponent<UIWidget>().width > 250);
                game.Do("up\nwait 40");
                Assert.Equal(0, game.Find("LineTexture").GetComponent<UIWidget>().width);

                // A straight move from dot 0 to dot 1 joins them: the click plays, dot 0 hides and
                // dot 2 becomes the target. The line restarts at dot 1 with no width, its left
                // edge within 1 px of dot 1's centre.
                game.Do(Touch("down", dot0) + Touch("move", dot1) + "up\nwait 40");
                Assert.Contains("sound: play Sounds/effects/click", game.Output);
                Assert.False(game.Find("dot_normal_0").activeSelf);
                Assert.Equal("dot_highlighted", game.Find("dot_normal_2").GetComponent<UISprite>().spriteName);
                var line = game.Find("LineTexture");
                Assert.Equal(0, line.GetComponent<UIWidget>().width);
                Assert.InRange(Program.ScreenRect(line).X, dot1.x - 1f, dot1.x + 1f);

                // A press on the home button never claims the stroke.
                game.Do(Touch("down", Centre(game, "ConnectTheDotsPage/HomeButton")) + "wait 200");
                Assert.Equal(0, line.GetComponent<UIWidget>().width);
                game.Do("up\nwait 100");
                Assert.Equal("MenuPage", game.CurrentPage);
            }
        }

        [Fact]
        public void ASecondFingerInTheFrameThatReachesTheLastDotIsIgnored()
        {
            using (var game = new TestGame(() => new OptionsProvider().ConnectDots_IntroNeedPlay = false))
            {
                game.Do(OpenActivity);
                Transform dots = game.Find("LayoutDots").transform;
                int last = dots.childCount - 1;
                string commands = "";
                // The stroke stops one dot short, so only the report below reaches the last dot.
                for (int i = 0; i < last; i++)
                {
                    commands += Touch(i == 0 ? "down" : "move", Program.ScreenCentre(dots.GetChild(i).gameObject));
                }
                game.Do(commands);

                // One report of the screen: the drawing finger on the last dot, a second finger down.
                var reporter = game.Scene.ConnectTheDots.TouchLayout;
                // The reporter's private Manipulated delegate is read by reflection and called
                // directly. That way the move onto the last dot and a second finger's press arrive
                // in one report.
                var report = (ManipulatedEventHandler)typeof(PointerManipulationReporter)
                    .GetField("Manipulated", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(reporter);
                report(reporter, new List<Pointer>
                {
                    new Pointer { Id = 0, Action = PointerActionEnum.Move, Position = Program.ScreenCentre(dots.GetChild(last).gameObject) },
                    new Pointer { Id = 1, Action = PointerActionEnum.Down, Position = new Vector3(500f, 600f) }
                });
                game.Do("up\nwait 100");
                // The horn shows that the last dot still joined despite the second finger.
                Assert.Contains("sound: play Sounds/effects/Horn", game.Output);
            }
        }

        [Fact]
        public void IdleHintComesFifteenSecondsAfterTheLastTouch()
        {
            using (var game = new TestGame(() => new OptionsProvider().ConnectDots_IntroNeedPlay = false))
            {
                game.Do(OpenActivity + "\nwait 3000");
                // Not the first visit: the short intro only, and no hand at 3 s.
                Assert.Contains("sound: play Sounds/voices/activity1_intro", game.Output);
                Assert.DoesNotContain("activity1_instruction", game.Output);
                Assert.False(game.Find("ConnectTheDotsPage/Hand").activeSelf);

                // The touch restarts the idle clock. 14.5 s after it there is still no hint, and
                // 700 ms later, 15.2 s after the touch, the hint has played.
                game.Do("wait 6500\ndown 500 600\nup\nwait 14500");
                Assert.DoesNotContain("activity1_hint", game.Output);
                game.Do("wait 700");
                Assert.Contains("sound: play Sounds/voices/activity1_hint", game.Output);
                Assert.True(game.Find("ConnectTheDotsPage/Hand").activeSelf);
            }
        }

        [Fact]
        public void LastTaskUnlocksEngineTwoAndOpensTheTrainMenu()
        {
            using (var game = new TestGame(() => new OptionsProvider().ConnectDots_TaskIndex = 6))
            {
                game.Do(OpenActivity);
                DrawAllDots(game);
                game.Do(WaitForTheRide + "\ntap ConnectTheDotsPage/NextButton\nwait 1500");
                var options = new OptionsProvider();
                // Finishing task index 6 unlocks engine two, marks it with 2 to be shown as new
                // and wraps the index to 0. It plays the engine sound instead of any badge sound.
                Assert.True(options.MenuEnabledTrain2);
                Assert.Equal(2, options.NeedShowNewTrain);
                Assert.Equal(0, options.ConnectDots_TaskIndex);
                Assert.Contains("sound: play Sounds/voices/won_engine", game.Output);
                Assert.DoesNotContain("won_badge", game.Output);
                game.Do("wait 5000");
                Assert.Equal("SelectTrainPage", game.CurrentPage);
            }
        }

        [Fact]
        public void AfterEngineTwoNextWrapsToTheFirstTaskWithTheChosenEngine()
        {
            using (var game = new TestGame(() =>
            {
                var options = new OptionsProvider();
                options.ConnectDots_TaskIndex = 6;
                options.MenuEnabledTrain2 = true;
            }))
            {
                // Tapping Train2 in the menu chooses engine two, and the page's train sprite then
                // shows it.
                game.Do("tap ButtonPlay\nwait 500\ntap Train2\nwait 500\ntap ConnectTheDotsButton\nwait 500");
                Assert.Equal("train-2-0", game.Find("ConnectTheDotsPage/Train").GetComponent<UISprite>().spriteName);
                DrawAllDots(game);
                // With engine two already unlocked, finishing task index 6 gives no reward. Next
                // wraps to task 0 on the same page, with the abcd background and station a back.
                game.Do(WaitForTheRide + "\ntap ConnectTheDotsPage/NextButton\nwait 100");
                Assert.Equal("ConnectTheDotsPage", game.CurrentPage);
                Assert.Equal(0, new OptionsProvider().ConnectDots_TaskIndex);
                Assert.True(game.Find("station-a").activeInHierarchy);
                Assert.Equal("Images/connect_dots/background-abcd", game.Scene.ConnectTheDots.BackgroundImage.mainTexture.name);
                Assert.False(game.Find("AchievementLayout/Whistle").activeInHierarchy);
                Assert.DoesNotContain("won_", game.Output);
            }
        }

        /// <summary>
        /// One stroke from the first dot through every dot in order.
        /// </summary>
        private static void DrawAllDots(TestGame game)
        {
            Transform dots = game.Find("LayoutDots").transform;
            string commands = "";
            for (int i = 0; i < dots.childCount; i++)
            {
                commands += Touch(i == 0 ? "down" : "move", Program.ScreenCentre(dots.GetChild(i).gameObject));
            }
            game.Do(commands + "up");
        }

        private static Vector2 Centre(TestGame game, string name)
        {
            return Program.ScreenCentre(game.Find(name));
        }

        private static string Touch(string command, Vector2 point)
        {
            // Invariant culture writes the coordinates with a '.' decimal point whatever the
            // machine's locale.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}\n", command, point.x, point.y);
        }
    }
}
