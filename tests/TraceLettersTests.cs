/*
 * Drives the letter-tracing activity by replaying each letter's stroke data from
 * LetterTraceTask.Tasks as touch gestures. The tests check textures, sounds, the train's place and
 * the saved options. Open starts a purchased game, applies the saved-option changes a test asks
 * for, and opens the activity. Trace joins the strokes of each upper- or lower-case part into one
 * finger path, Points turns one stroke into screen points, and ToScreen with Scale maps the
 * 2048x1536 design grid onto the current screen. Tests that change the current culture or the
 * screen size put them back in finally, because that state is static and the assembly runs its
 * tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Assets.Scripts.Pages.TraceLetters;
using UnityEngine;
using Xunit;
using AppOptions = Assets.Scripts.OptionsProvider;

namespace Game.Tests
{
    /// <summary>
    /// Job 9: activity 2, tracing letters with the train (1024x768 screen, design scale 0.5, unless
    /// a test sets another).
    /// </summary>
    public class TraceLettersTests
    {
        [Fact]
        public void TracingAUpperThenLowerCaseMovesOnToB()
        {
            // No saved changes, so the activity opens on upper-case A.
            using (var game = Open(null))
            {
                Assert.Equal("TraceLettersPage", game.CurrentPage);
                Assert.Equal("Images/trace_letter/a/upper-a-2-rails", TextureOf(game, "Rails_2"));
                Assert.Equal("Images/trace_letter/engine-1", TextureOf(game, "Train"));
                AssertTrainAtStartOfA(game);
                game.Do("wait 2000");
                // (.|\n)* allows other lines in between but requires the instruction before the
                // letter name.
                Assert.Matches("play Sounds/voices/Activity2_instruction_odd(.|\n)*play Sounds/voices/letters/a", game.Output);

                // Finishing A turns its rails solid, plays the click, shows next and hides the
                // train.
                Trace(game, 'A');
                Assert.Equal("Images/trace_letter/a/upper-a-1-solid", TextureOf(game, "Rails_1"));
                Assert.Contains("play Sounds/effects/click", game.Output);
                Assert.True(game.Find("TraceLettersPage/NextButton").activeInHierarchy);
                Assert.False(game.Find("TraceLettersPage/Train").activeInHierarchy);

                // The finished letter replays when tapped, unless it is still sounding (wall clock).
                game.ClearOutput();
                // The replay guard uses wall-clock time, which simulated waits do not move, so the
                // second tap 700 ms later adds no second play.
                game.Do("tap TraceLettersPage/Rails_1\nwait 700\ntap TraceLettersPage/Rails_1");
                Assert.Equal(1, Count(game.Output, "play Sounds/voices/letters/a"));
                // A real 900 ms sleep lets the first play finish, so the next tap replays it.
                Thread.Sleep(900);
                game.Do("tap TraceLettersPage/Rails_1");
                Assert.Equal(2, Count(game.Output, "play Sounds/voices/letters/a"));

                // The lower case comes next; success plays only once it is traced.
                game.Do("tap TraceLettersPage/NextButton\nwait 100");
                Assert.Equal("Images/trace_letter/a/lower-a-0-rails", TextureOf(game, "Rails_0"));
                Assert.Contains("play Sounds/voices/Activity2_instruction_lowerCase", game.Output);
                Assert.DoesNotContain("Sounds/voices/success", game.Output);
                Trace(game, 'a');
                Assert.Contains("play Sounds/voices/success", game.Output);

                // After the lower case, B starts with the even-letter instruction, where A had the
                // odd one.
                game.Do("tap TraceLettersPage/NextButton\nwait 100");
                Assert.Equal("Images/trace_letter/a/upper-b-0-rails", TextureOf(game, "Rails_0"));
                Assert.Contains("play Sounds/voices/Activity2_instruction_even", game.Output);
            }
        }

        [Fact]
        public void ClockwiseArcOfLowerHLeadsIntoItsStem()
        {
            // Saved letter 'h' and engine 2, whose train texture is checked below.
            using (var game = Open(options => { options.TraceLetters_LastLetter = 'h'; options.MenuSelectedTrain = 2; }))
            {
                Assert.Equal("Images/trace_letter/h/upper-h-0-rails", TextureOf(game, "Rails_0"));
                Assert.Equal("Images/trace_letter/engine-2", TextureOf(game, "Train"));
                Trace(game, 'H');
                game.Do("tap TraceLettersPage/NextButton\nwait 100");
                Trace(game, 'h');
                Assert.Equal("Images/trace_letter/h/lower-h-1-solid", TextureOf(game, "Rails_1"));
                Assert.True(game.Find("TraceLettersPage/NextButton").activeInHierarchy);
                // The clockwise arc traced into the stem must finish the letter without that
                // back-animation line.
                Assert.DoesNotContain("IncrementCountBackAnimations", game.Output);
            }
        }

        [Fact]
        public void LeavingTheTrackSendsTheTrainBackAndTheThirdFailurePlaysTheHint()
        {
            using (var game = Open(null))
            {
                // A fifth of the way up A's first stroke (316,204 to 499,579), and 150 px off it.
                string lift = "down 316 204\nmove 352.6 279\nup\nwait 3000";
                game.Do(lift);
                AssertTrainAtStartOfA(game);
                // Moving 150 px left to 202.6 leaves the track, the second failure.
                game.Do("down 316 204\nmove 352.6 279\nmove 202.6 279\nup\nwait 3000");
                AssertTrainAtStartOfA(game);
                Assert.DoesNotContain("Activity2_hint", game.Output);
                game.Do(lift);
                // The third failure plays the hint once; the fourth leaves the count at 1 and the
                // letter still on part 0.
                Assert.Equal(1, Count(game.Output, "play Sounds/voices/Activity2_hint"));
                game.Do(lift);
                Assert.Equal(1, Count(game.Output, "play Sounds/voices/Activity2_hint"));
                Assert.Equal("Images/trace_letter/a/upper-a-0-rails", TextureOf(game, "Rails_0"));
            }
        }

        [Fact]
        public void UpperIFollowsLowerHOnATurkishDevice()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under tr-TR, culture-sensitive case mapping of i differs (i upper-cases to İ), yet
            // the page must still pick upper-case i after h.
            CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                using (var game = Open(options => options.TraceLetters_LastLetter = 'h'))
                {
                    TraceLetters(game, "Hh");
                    Assert.Equal("Images/trace_letter/h/upper-i-0-rails", TextureOf(game, "Rails_0"));
                }
            }
            finally
            {
                // Restored even if the test fails, since the culture is shared by later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// At 3072x2304 the design scale is 1.5, and the middle arc of D has a 960 px radius.
        /// </summary>
        [Fact]
        public void UpperDTracesOnALargeScreen()
        {
            int width = Screen.width;
            int height = Screen.height;
            // Scale becomes 2304 / 1536 = 1.5, three times the default.
            Screen.width = 3072;
            Screen.height = 2304;
            try
            {
                using (var game = Open(null))
                {
                    // A through c are traced only to reach D.
                    TraceLetters(game, "AaBbCc");
                    Trace(game, 'D');
                    Assert.True(game.Find("TraceLettersPage/NextButton").activeInHierarchy);
                    Assert.DoesNotContain("IncrementCountBackAnimations", game.Output);
                }
            }
            finally
            {
                Screen.width = width;
                Screen.height = height;
            }
        }

        [Fact]
        public void FinishingASetShowsTheWhistleThenTheBadges()
        {
            using (var game = Open(options => options.TraceLetters_LastLetter = 't'))
            {
                TraceLetters(game, "TtUuVv");
                // The set ends after v: achievements are shown, the home button is hidden, and 'w'
                // is saved for the next set.
                Assert.True(game.Find("TraceLettersPage/AchivementsLayout").activeInHierarchy);
                Assert.False(game.Find("TraceLettersPage/HomeButton").activeInHierarchy);
                Assert.Contains("play Sounds/voices/won_badge", game.Output);
                Assert.Equal('w', Assets.Scripts.Application.AppOptions.TraceLetters_LastLetter);

                game.Do("wait 1100");
                Assert.True(game.Find("TraceLettersPage/Whistle").activeInHierarchy);
                game.ClearOutput();
                // Once the whistle is up, tapping the rails no longer replays v.
                game.Do("tap TraceLettersPage/Rails_0");
                Assert.DoesNotContain("letters/v", game.Output);

                // 1.5 s in, the page is still shown; by 1.9 s it has become the badges page.
                game.Do("wait 1500");
                Assert.Equal("TraceLettersPage", game.CurrentPage);
                game.Do("wait 400");
                Assert.Equal("BadgesPage", game.CurrentPage);
            }
        }

        [Fact]
        public void FinishingZTheFirstTimeUnlocksEngineThree()
        {
            using (var game = Open(options => options.TraceLetters_LastLetter = 'w'))
            {
                // z ends the alphabet: engine 3 opens, the saved letter wraps to 'a', and the
                // engine line plays instead of the badge line.
                TraceLetters(game, "WwXxYyZz");
                var options = Assets.Scripts.Application.AppOptions;
                Assert.True(options.MenuEnabledTrain3);
                Assert.Equal(3, options.NeedShowNewTrain);
                Assert.Equal('a', options.TraceLetters_LastLetter);
                Assert.Contains("play Sounds/voices/won_engine", game.Output);
                Assert.DoesNotContain("won_badge", game.Output);

                // The train menu takes over between 5.2 s and 5.6 s.
                game.Do("wait 5200");
                Assert.Equal("TraceLettersPage", game.CurrentPage);
                game.Do("wait 400");
                Assert.Equal("SelectTrainPage", game.CurrentPage);
            }
        }

        /// <summary>
        /// Full version, with what an earlier run saved, opened from the game picker.
        /// </summary>
        private static TestGame Open(Action<AppOptions> saved)
        {
            // The purchase is set before start, while the test's changes go to the live options
            // after start but before the activity opens and reads them.
            var game = new TestGame(() => Device.DeviceNativePlugin.MarkPurchased());
            if (saved != null)
            {
                saved(Assets.Scripts.Application.AppOptions);
            }
            game.Do("tap ButtonPlay\nwait 100\ntap TraceLettersPageButton\nwait 100");
            return game;
        }

        private static void TraceLetters(TestGame game, string letters)
        {
            foreach (char letter in letters)
            {
                Trace(game, letter);
                // Next is tapped after every letter, the last included, so a set or alphabet end
                // is triggered from here.
                game.Do("tap TraceLettersPage/NextButton\nwait 100");
            }
        }

        /// <summary>
        /// Drags the train along each part's strokes of the page's task table, one finger a part.
        /// </summary>
        private static void Trace(TestGame game, char letter)
        {
            // Tasks are keyed by lower-case letter; the case of the argument picks the upper- or
            // lower-case parts below.
            var task = LetterTraceTask.Tasks().First(t => t.Letter == char.ToLower(letter));
            foreach (var part in char.IsUpper(letter) ? task.UpperCase : task.LowerCase)
            {
                var points = new List<Vector2>();
                foreach (var stroke in part.Manipulations)
                {
                    var next = Points(stroke);
                    // Strokes overlap a little where they join; the finger turns at the join.
                    if (points.Count > 0)
                    {
                        // The nearest existing point to the new stroke's start is the join;
                        // everything after it is dropped, so the finger turns there instead of
                        // running past the overlap.
                        int join = points.IndexOf(points.OrderBy(p => Vector2.Distance(p, next[0])).First());
                        points.RemoveRange(join + 1, points.Count - join - 1);
                    }
                    points.AddRange(next);
                }
                var text = points.Select(p => string.Format(CultureInfo.InvariantCulture, "{0:F1} {1:F1}", p.x, p.y)).ToList();
                if (text.Count > 0)
                {
                    // One down at the first point, one move for each later point, then up; the 700
                    // ms wait comes before the next part.
                    game.Do("down " + text[0] + "\n" + string.Join("\n", text.Skip(1).Select(p => "move " + p)) + "\nup\nwait 700");
                }
            }
        }

        /// <summary>
        /// Screen points (design units 2048x1536 y down, scaled to the 4:3 screen, y up) along a
        /// stroke: a line's ends, or an arc every 8 px in its direction.
        /// </summary>
        private static List<Vector2> Points(Manipulation stroke)
        {
            // Stroke properties are read by name through reflection.
            Func<string, object> get = name => stroke.GetType().GetProperty(name).GetValue(stroke);
            if (stroke.GetType().Name == "LineLetterPart")
            {
                return new List<Vector2> { ToScreen((Vector2)get("Start")), ToScreen((Vector2)get("End")) };
            }
            var centre = (Vector2)get("Center");
            var radius = (float)get("Radius");
            float from = (float)get("StartAngle");
            float to = (float)get("EndAngle");
            // For a clockwise arc the angles are walked from EndAngle back to StartAngle.
            if (!(bool)get("Ccw"))
            {
                from = to;
                to = (float)get("StartAngle");
            }
            // About one point per 8 screen px of arc. For example, 90° at radius 200 with Scale
            // 0.5 gives 1.571 × 200 × 0.5 / 8 = 19.6, so 20 steps and 21 points.
            int steps = (int)Math.Ceiling(Math.Abs(to - from) * Mathf.Deg2Rad * radius * Scale / 8f);
            return Enumerable.Range(0, steps + 1)
                .Select(i => (from + (to - from) * i / steps) * Mathf.Deg2Rad)
                .Select(a => ToScreen(centre + new Vector2(radius * Mathf.Cos(a), -radius * Mathf.Sin(a))))
                .ToList();
        }

        /// <summary>
        /// Screen pixels per design unit on a 4:3 screen.
        /// </summary>
        private static float Scale
        {
            // At 768 px high this is 768 / 1536 = 0.5.
            get { return Screen.height / 1536f; }
        }

        private static Vector2 ToScreen(Vector2 design)
        {
            // Screen y runs upward, so design y is flipped against the screen height.
            return new Vector2(design.x * Scale, Screen.height - design.y * Scale);
        }

        private static void AssertTrainAtStartOfA(TestGame game)
        {
            Vector3 world = game.Find("TraceLettersPage/Train").transform.position;
            // World origin is the screen centre, so A's start at screen (316, 204) is world (-196,
            // -180); within 1 unit passes.
            Assert.True(Vector2.Distance(new Vector2(world.x, world.y), new Vector2(316f - 512f, 204f - 384f)) < 1f, "train at " + world);
        }

        private static string TextureOf(TestGame game, string name)
        {
            return game.Find("TraceLettersPage/" + name).GetComponent<UITexture>().mainTexture.name;
        }

        private static int Count(string text, string line)
        {
            // The escaped text must end a line, with an optional CR, so a longer name with the
            // same prefix is not counted.
            return Regex.Matches(text, Regex.Escape(line) + "\r?\n").Count;
        }
    }
}
