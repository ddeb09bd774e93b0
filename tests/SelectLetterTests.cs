/*
 * Plays the select-letter activity, where the spoken letter must be found behind one of three
 * doors. OpenActivity seeds the purchase and the saved starting letter, then opens the page.
 * SideOf and BigLetter read which door shows which letter from the doorway textures. Watch steps
 * the game in 20 ms waits and records each change of a read value, so a test can compare whole
 * animation sequences. The tests drag doors open or tap them, then check lamps, platform and box
 * frames, the spoken voice order in the log, and what happens at the end of a set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Pages.SelectLetter;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 10: activity 3, where the spoken letter is found behind one of three doors.
    /// </summary>
    public class SelectLetterTests
    {
        private static readonly string[] Doors = { "Left", "Center", "Right" };

        /// <summary>
        /// The full version, the saved letter, then the activity opened from the game picker.
        /// </summary>
        private static TestGame OpenActivity(char lastLetter = 'a')
        {
            var game = new TestGame(() =>
            {
                Device.DeviceNativePlugin.MarkPurchased();
                // The setter on a new OptionsProvider stores the letter the activity starts from.
                new OptionsProvider().SelectLetter_LastLetter = lastLetter;
            });
            game.Do("tap ButtonPlay\nwait 100\ntap SelectLetterPageButton");
            return game;
        }

        /// <summary>
        /// The door side whose doorway shows the letter, as the page shows it.
        /// </summary>
        private static string SideOf(TestGame game, char letter)
        {
            // Single fails if no door, or more than one, shows the letter; the "/" keeps the match
            // to the file name's last part.
            return Doors.Single(side => BigLetter(game, side).EndsWith("/" + letter));
        }

        private static string BigLetter(TestGame game, string side)
        {
            return game.Find(side + "Garage/BigLetter").GetComponent<UITexture>().mainTexture.name;
        }

        private static string Sprite(TestGame game, string name)
        {
            return game.Find(name).GetComponent<UISprite>().spriteName;
        }

        private static bool IsClosed(TestGame game, string side)
        {
            return game.Find(side + "Door").GetComponent<Door>().IsClosed();
        }

        /// <summary>
        /// Runs the game for ms, frame by frame, and returns the values read as they change.
        /// </summary>
        private static List<string> Watch(TestGame game, int ms, Func<string> read)
        {
            var seen = new List<string>();
            // Only changes are kept. A value that stays the same across frames appears once, so
            // the list is the order of distinct states.
            for (int t = 0; t < ms; t += 20)
            {
                game.Do("wait 20");
                string value = read();
                if (seen.Count == 0 || seen[seen.Count - 1] != value)
                {
                    seen.Add(value);
                }
            }
            return seen;
        }

        /// <summary>
        /// Opens the right door and waits until the train is back with the next letter.
        /// </summary>
        private static void Answer(TestGame game, char letter)
        {
            // Dragging 200 up opens the door fully; 20 s covers the platform, the wagon, the train
            // leaving and the next letter arriving.
            game.Do("drag " + SideOf(game, letter) + "Door 0 200\nwait 20000");
        }

        [Fact]
        public void RightDoorTurnsThePlatformCouplesAWagonAndBringsTheNextLetter()
        {
            using (var game = OpenActivity())
            {
                Assert.Equal("SelectLetterPage", game.CurrentPage);
                // The default engine 1 shows the first platform frame and the first train atlas.
                Assert.Equal("swivel_1", Sprite(game, "Platform"));
                Assert.Equal("Images/select_letter/trains/atlas-1", game.Find("SelectLetterPage/Train").GetComponent<UISprite>().atlas.spriteMaterial.mainTexture.name);
                Assert.DoesNotContain("Activity3_intro", game.Output);
                game.Do("wait 4500");
                // The intro, the first instruction, the letter and the slide instruction are
                // voiced in that order; [\s\S]* lets the match span log lines.
                Assert.Matches("play Sounds/voices/Activity3_intro[\\s\\S]*instruction1[\\s\\S]*letters/a[\\s\\S]*instruction_slide", game.Output);
                string side = SideOf(game, 'a');
                // The letter and its two neighbours, big in the doorway and small on the door.
                Assert.Equal("abc", string.Concat(Doors.Select(s => BigLetter(game, s).Last()).OrderBy(c => c)));
                Assert.All(Doors, s => Assert.Equal(BigLetter(game, s).Replace("big_letters/", "small_letters/"),
                    game.Find(s + "Door/SmallLetter").GetComponent<UITexture>().mainTexture.name));

                // Released below halfway, the door falls shut and nothing is checked.
                game.Do("drag " + side + "Door 0 100\nwait 1000");
                Assert.True(IsClosed(game, side));
                Assert.DoesNotContain("Correct door", game.Output);

                game.ClearOutput();
                game.Do("drag " + side + "Door 0 200\nwait 800");
                Assert.Equal("lamp_correct_on", Sprite(game, "CorrectLamp"));
                Assert.Matches("play Sounds/voices/success[1-6]", game.Output);
                // The platform turns to frame index*2+1: Left stops at swivel_1, Center at
                // swivel_3 and Right at swivel_5. A turn past frame 1 plays the step sound,
                // (target-1)/2 for the side; Right plays Activity3_platform2step and Left none.
                int target = Array.IndexOf(Doors, side) * 2 + 1;
                var turn = Watch(game, 1500, () => Sprite(game, "Platform"));
                Assert.Equal(Enumerable.Range(1, target).Select(n => "swivel_" + n), turn);
                Assert.Equal(target > 1, game.Output.Contains("Activity3_platform" + (target - 1) / 2 + "step"));

                game.Do("wait 3500");
                // Exactly one wagon kind appears; the train sprite is named by the same target
                // number, and the wagon's texture ends with the door side.
                bool simple = game.Find("SimpleWagon").activeInHierarchy;
                Assert.NotEqual(simple, game.Find("WagonWithBox").activeInHierarchy);
                Assert.Equal(target.ToString(), Sprite(game, "SelectLetterPage/Train"));
                Assert.EndsWith("-" + side.ToLower(), game.Find(simple ? "SimpleWagon" : "WagonWithBox").GetComponent<UITexture>().mainTexture.name);
                var frames = Watch(game, 7000, () => Sprite(game, "Box"));
                if (!simple)
                {
                    // The box plays its frames up to 4 and back once before the train leaves.
                    string prefix = frames[0].Substring(0, frames[0].Length - 1);
                    Assert.Matches("^box[12]_" + side.ToLower() + "_$", prefix);
                    Assert.Equal(new[] { 1, 2, 3, 4, 3, 2, 1 }.Select(n => prefix + n), frames);
                    Assert.Contains("play Sounds/effects/Activity3_jackbox", game.Output);
                }

                game.ClearOutput();
                // After the train leaves, no wagon is shown and 'b' stands behind one door. The
                // second instruction and 'b' are voiced, and all doors are shut again.
                game.Do("wait 9000");
                Assert.False(game.Find("SimpleWagon").activeInHierarchy || game.Find("WagonWithBox").activeInHierarchy);
                Assert.Single(Doors, s => BigLetter(game, s).EndsWith("/b"));
                Assert.Matches("play Sounds/voices/Activity3_instruction2[\\s\\S]*play Sounds/voices/letters/b", game.Output);
                Assert.All(Doors, s => Assert.True(IsClosed(game, s)));
            }
        }

        [Fact]
        public void EachWrongDoorVoicesTheMistakeAndClosesAfterTwoSeconds()
        {
            using (var game = OpenActivity())
            {
                game.Do("wait 4500");
                // The two doors that do not show 'a'.
                var wrong = Doors.Where(s => s != SideOf(game, 'a')).ToArray();
                game.Do("drag " + wrong[0] + "Door 0 200\nwait 800");
                Assert.Equal("lamp_incorrect_on", Sprite(game, "IncorrectLamp"));

                // A second wrong door opened before the first one closes.
                game.ClearOutput();
                // The log is cleared so the voice checked below belongs to the second wrong door.
                // At 800 ms both wrong doors are still open.
                game.Do("drag " + wrong[1] + "Door 0 200\nwait 800");
                char letter = BigLetter(game, wrong[1]).Last();
                Assert.False(IsClosed(game, wrong[0]) || IsClosed(game, wrong[1]));
                // About 2 s after the first wrong door opened, the incorrect lamp is off. The
                // second door, opened 0.8 s later, is still open.
                game.Do("wait 1200");
                Assert.Equal("lamp_incorrect_off", Sprite(game, "IncorrectLamp"));
                Assert.False(IsClosed(game, wrong[1]));

                game.Do("wait 3000");
                Assert.All(wrong, s => Assert.True(IsClosed(game, s)));
                // The mistake is voiced as failure_part1, the chosen letter, failure_part2 and the
                // right letter. The whitespace after 'a' keeps a longer file name from matching.
                Assert.Matches("failure_part1[\\s\\S]*letters/" + letter + "[\\s\\S]*failure_part2[\\s\\S]*letters/a\\s", game.Output);
                Assert.DoesNotContain("Correct door", game.Output);
            }
        }

        [Fact]
        public void ThirdTapOnAnyDoorRaisesItHalfwayAsAHint()
        {
            using (var game = OpenActivity())
            {
                // Two taps spread over two doors show no hint hand anywhere.
                game.Do("wait 4500\ntap LeftDoor\ntap CenterDoor\nwait 500");
                Assert.All(Doors, s => Assert.False(game.Find(s + "Door/HintHand").activeInHierarchy));

                // The third tap, on any door, shows the hint hand and raises that door to 150,
                // read as rounded text. It then lowers the door back to 0 and hides the hand, and
                // it never counts as an opening.
                game.Do("tap RightDoor");
                Assert.True(game.Find("RightDoor/HintHand").activeInHierarchy);
                var heights = Watch(game, 2500, () => game.Find("RightDoor").transform.localPosition.y.ToString("F0"));
                Assert.Equal(150f, heights.Max(h => float.Parse(h)));
                Assert.Equal("0", heights.Last());
                Assert.False(game.Find("RightDoor/HintHand").activeInHierarchy);
                Assert.DoesNotContain("OnDoorOpened", game.Output);
            }
        }

        /// <summary>
        /// Opens the right door of the set's last letter and waits for the whistle overlay.
        /// </summary>
        private static void AnswerLast(TestGame game, char letter)
        {
            game.Do("drag " + SideOf(game, letter) + "Door 0 200");
            // Polls every 20 ms for up to 20 s until the whistle overlay appears. The whistle
            // inside it must not be showing yet.
            for (int t = 0; t < 20000 && !game.Find("SelectLetterPage/WhistleLayout").activeInHierarchy; t += 20)
            {
                game.Do("wait 20");
            }
            Assert.True(game.Find("SelectLetterPage/WhistleLayout").activeInHierarchy);
            Assert.False(game.Find("SelectLetterPage/Whistle").activeInHierarchy);
        }

        [Fact]
        public void SetEndShowsTheWhistleThenTheBadges()
        {
            // Starting from 'e', the set is e, f and g. After it the saved letter moves on to 'h'.
            using (var game = OpenActivity('e'))
            {
                game.Do("wait 4500");
                Answer(game, 'e');
                Answer(game, 'f');
                AnswerLast(game, 'g');
                Assert.Matches("play Sounds/voices/won_badge[1-3]", game.Output);
                Assert.Equal('h', new OptionsProvider().SelectLetter_LastLetter);

                // The whistle appears 1.1 s after the overlay, on a background at alpha 187/255.
                // The badges page opens between 2.8 s and 3.0 s later.
                game.Do("wait 1100");
                Assert.True(game.Find("SelectLetterPage/Whistle").activeInHierarchy);
                Assert.Equal(187f / 255f, game.Find("AchivementsBackground").GetComponent<UISprite>().color.a, 3);
                game.Do("wait 2800");
                Assert.Equal("SelectLetterPage", game.CurrentPage);
                game.Do("wait 200");
                Assert.Equal("BadgesPage", game.CurrentPage);
            }
        }

        [Fact]
        public void FinishingZUnlocksEngineFourAndOpensTheTrainMenu()
        {
            // Starting from 'w', the set is w, x, y and z. Finishing z enables engine 4, marks it
            // to be shown as new and wraps the saved letter to 'a'. The train menu then opens
            // between 6.4 s and 6.6 s later.
            using (var game = OpenActivity('w'))
            {
                game.Do("wait 4500");
                Answer(game, 'w');
                Answer(game, 'x');
                Answer(game, 'y');
                AnswerLast(game, 'z');
                var options = new OptionsProvider();
                Assert.True(options.MenuEnabledTrain4);
                Assert.Equal(4, options.NeedShowNewTrain);
                Assert.Equal('a', options.SelectLetter_LastLetter);
                Assert.Contains("play Sounds/voices/won_engine", game.Output);

                game.Do("wait 6400");
                Assert.Equal("SelectLetterPage", game.CurrentPage);
                game.Do("wait 200");
                Assert.Equal("SelectTrainPage", game.CurrentPage);
            }
        }
    }
}
