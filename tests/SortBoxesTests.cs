/*
 * Drives the sort-boxes activity through TestGame's typed host commands and checks the scene, the
 * printed sound lines and the saved options. Each test calls Open with a saved last letter. It
 * then moves simulated time forward with wait commands whose lengths are picked to land just after
 * particular voice lines and animations. The helpers build on one another: PlayLetters calls
 * SolveLetter for each letter, SolveLetter uses OpenDoor, LoadBox and AssertCarBoxes, and every
 * gesture goes through Drag. A box's identity is always read from GetLettert, and CarBoxes finds
 * the boxes that are currently in play.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Pages.SortBoxes;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 11: activity 4, sort boxes, opened from the game picker in the full version.
    /// </summary>
    public class SortBoxesTests
    {
        /// <summary>
        /// First visit: 2 s intro, 4 s train ride, 7 s first-time voice line, 1.2 s car ride.
        /// </summary>
        private const string FirstTaskWait = "wait 14300";

        /// <summary>
        /// After next: train ride, 4 s voice line, car ride.
        /// </summary>
        private const string NextTaskWait = "wait 9300";

        [Fact]
        public void LetterIsSortedIntoItsWagonAndNextBringsTheNextOne()
        {
            // Saved letter 'a' with engine 5 locked, so the first wagon carries 'a'.
            using (var game = Open('a', false))
            {
                // 6.1 s is past the 2 s intro and the 4 s train ride, so the wagon should stand at
                // its centred screen point and the activity's voice line should have played.
                game.Do("wait 6100");
                Wagon wagon = Train.CurrentWagon;
                Assert.Equal('a', wagon.GetLetter());
                Assert.Equal(new Vector2(512f, 394f), Program.ScreenCentre(wagon.gameObject));
                Assert.Contains("play Sounds/voices/activity4_phonicsTrain", game.Output);

                // After the voice line and the door hint for 'a'.
                game.Do("wait 10600");
                AssertCarBoxes('a', "upper");
                Assert.Contains("play Sounds/voices/phonics/a", game.Output);

                // OpenDoor drags 150 px left and waits for the slide, so the door should rest
                // exactly at its open x.
                OpenDoor(game);
                Assert.Equal(wagon.DoorOpenPositionX, wagon.DoorView.transform.localPosition.x);

                // A wrong box, and the right one not fully inside the box place, go back.
                Vector2 zone = Program.ScreenCentre(wagon.gameObject);
                // The car holds three boxes and exactly one is 'a', so there are two candidates;
                // any one of them will do.
                Box wrong = CarBoxes().First(b => b.GetLettert() != 'a');
                Vector2 wrongPlace = Program.ScreenCentre(wrong.gameObject);
                Drag(game, wrongPlace, zone);
                Box right = CarBoxes().Single(b => b.GetLettert() == 'a');
                Vector2 rightPlace = Program.ScreenCentre(right.gameObject);
                // The drop lands 50 px right of the wagon centre, so the right box is only partly
                // inside the box place and counts as a miss.
                Drag(game, rightPlace, zone + new Vector2(50f, 0f));
                // Picking up the right box plays its upper-case phonics line even though the drop
                // fails.
                Assert.Contains("play Sounds/voices/phonics/a-upper", game.Output);
                // 1.5 s lets both rejected boxes slide back; the comparisons use the centres
                // recorded before the drags.
                game.Do("wait 1500");
                Assert.Equal(wrongPlace, Program.ScreenCentre(wrong.gameObject));
                Assert.Equal(rightPlace, Program.ScreenCentre(right.gameObject));
                // No "box sound" line means neither drop was counted as a load.
                Assert.DoesNotContain("box sound", game.Output);

                LoadBox(game, 'a');
                // 2.6 s after the first correct load, the car should be back with lower-case
                // boxes.
                game.Do("wait 2600");
                AssertCarBoxes('a', "lower");

                LoadBox(game, 'a');
                // The second load finishes the letter; after 2.4 s the door is shut and the
                // next-button hint shows.
                game.Do("wait 2400");
                Assert.Equal(wagon.DoorClosePositionX, wagon.DoorView.transform.localPosition.x);
                Assert.True(game.Find("SortBoxesPage/NextButtonHint").activeInHierarchy);

                // Tapping the solved door replays the letter and its phonics sound.
                game.ClearOutput();
                Vector2 door = Program.ScreenCentre(wagon.DoorView.gameObject);
                // Dragging from a point to the same point is a tap with no movement.
                Drag(game, door, door);
                game.Do("wait 2500");
                // The trailing newline makes this an exact line, so a longer name such as
                // phonics/a-upper cannot satisfy it.
                Assert.Contains("play Sounds/voices/letters/a\n", game.Output);
                Assert.Contains("play Sounds/voices/activity4_phonicsLetter", game.Output);
                Assert.Contains("play Sounds/voices/phonics/a\n", game.Output);

                // NextTaskWait is 9.3 s: the 4 s ride, the 4 s voice line and the 1.2 s car, plus
                // a little.
                game.Do("tap NextButtonHint\n" + NextTaskWait);
                Assert.False(game.Find("SortBoxesPage/NextButtonHint").activeInHierarchy);
                Assert.Equal('b', Train.CurrentWagon.GetLetter());
                AssertCarBoxes('b', "upper");
            }
        }

        [Fact]
        public void HintsAndRemindersRepeatUntilTheFirstDrag()
        {
            using (var game = Open('a', false))
            {
                // After FirstTaskWait the car is in and the door hint hand is shown.
                game.Do(FirstTaskWait);
                Wagon wagon = Train.CurrentWagon;
                Assert.True(wagon.HintHand.gameObject.activeInHierarchy);
                // This skips 2.4 s; the 16 s window after clearing is longer than one reminder
                // period, so the slide instruction must appear in it.
                game.Do("wait 2400");
                game.ClearOutput();
                game.Do("wait 16000");
                Assert.Contains("play Sounds/voices/Activity4_instruction_slide_new", game.Output);

                // A release before halfway slides the door shut again, and ends the reminder.
                Vector2 door = Program.ScreenCentre(wagon.DoorView.gameObject);
                // A 100 px pull is short of the 150 px OpenDoor uses, so the door is released
                // before halfway.
                Drag(game, door, door + new Vector2(-100f, 0f));
                game.ClearOutput();
                // A full 16 s goes by with no slide reminder, because the drag ended it.
                game.Do("wait 16000");
                Assert.Equal(wagon.DoorClosePositionX, wagon.DoorView.transform.localPosition.x);
                Assert.DoesNotContain("instruction_slide", game.Output);

                // Once the door is open: the box hint for 'a' after 6 s, the reminder every 15 s.
                OpenDoor(game);
                game.ClearOutput();
                // 6.3 s covers the 6 s delay before the hint for the 'a' box.
                game.Do("wait 6300");
                Box box = CarBoxes().Single(b => b.GetLettert() == 'a');
                Assert.True(box.HintHand.gameObject.activeInHierarchy);
                // 6300 + 9700 = 16 s since the door opened, past the first 15 s box reminder.
                game.Do("wait 9700");
                Assert.Contains("play Sounds/voices/activity4_phonicsBox", game.Output);

                game.Do("wait 2000");
                Box other = CarBoxes().First(b => b.GetLettert() != 'a');
                Vector2 place = Program.ScreenCentre(other.gameObject);
                // A 40 px drag of a wrong box counts as the first drag, so the 16 s that follow
                // have no box reminder and the hand is gone.
                Drag(game, place, place + new Vector2(0f, 40f));
                game.ClearOutput();
                game.Do("wait 16000");
                Assert.DoesNotContain("phonicsBox", game.Output);
                Assert.False(box.HintHand.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void ABoxHeldWhileItsHintRunsCanBeSortedAfterwards()
        {
            using (var game = Open('a', false))
            {
                // After the voice line and the door hint for 'a'; the box hint comes 6 s after the door opens.
                game.Do("wait 16700");
                OpenDoor(game);
                Box box = CarBoxes().Single(b => b.GetLettert() == 'a');
                Vector2 place = Program.ScreenCentre(box.gameObject);
                // The finger holds the box for 6 s, so the box hint starts while the box is held.
                game.Do(string.Format(CultureInfo.InvariantCulture, "down {0} {1}\nwait 6000", place.x, place.y));
                Assert.True(box.HintHand.gameObject.activeInHierarchy);
                // Releasing without moving and waiting 2 s must leave the box free for a normal
                // load, including LoadBox's parent check.
                game.Do("up\nwait 2000");
                LoadBox(game, 'a');
            }
        }

        [Fact]
        public void SetEndShowsTheWhistleThenTheBadges()
        {
            using (var game = Open('t', false))
            {
                // Starting at 't', PlayLetters solves t, u and v; the test expects the set's end
                // after v.
                PlayLetters(game, "tuv");

                // The tap after v brings the whistle and the badge line within 1.1 s, with the
                // home button hidden.
                game.Do("tap NextButtonHint\nwait 1100");
                Assert.True(game.Find("SortBoxesPage/Whistle").activeInHierarchy);
                Assert.False(game.Find("SortBoxesPage/HomeButton").activeInHierarchy);
                Assert.Contains("play Sounds/voices/won_badge", game.Output);
                Assert.Equal("SortBoxesPage", game.CurrentPage);
                // After 2 s more the badges page replaces the activity.
                game.Do("wait 2000");
                Assert.Equal("BadgesPage", game.CurrentPage);
                // The saved letter moves on to 'w', where the next set starts.
                Assert.Equal('w', Application.AppOptions.SortBoxes_LastLetter);
            }
        }

        /// <summary>
        /// After z the first time engine 5 unlocks and the train menu follows; later, back.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FinishedZUnlocksEngineFiveOnceThenGoesBack(bool engineFiveUnlocked)
        {
            // The theory's flag decides whether engine 5 is already open when z is finished.
            using (var game = Open('w', engineFiveUnlocked))
            {
                PlayLetters(game, "wxyz");

                game.Do("tap NextButtonHint\nwait 5400");
                // Both cases save 'a', so the next visit starts over.
                Assert.Equal('a', Application.AppOptions.SortBoxes_LastLetter);
                // With engine 5 already open, the test goes straight back to the game picker and
                // plays no engine line.
                if (engineFiveUnlocked)
                {
                    Assert.Equal("SelectGamePage", game.CurrentPage);
                    Assert.DoesNotContain("won_engine", game.Output);
                    return;
                }
                Assert.True(Application.AppOptions.MenuEnabledTrain5);
                Assert.Equal(5, Application.AppOptions.NeedShowNewTrain);
                Assert.Contains("play Sounds/voices/won_engine", game.Output);
                Assert.True(game.Find("SortBoxesPage/Whistle").activeInHierarchy);
                Assert.Equal("SortBoxesPage", game.CurrentPage);
                // 5.4 + 0.2 = 5.6 s after the tap, the train menu takes over.
                game.Do("wait 200");
                Assert.Equal("SelectTrainPage", game.CurrentPage);
            }
        }

        /// <summary>
        /// Starts the full version on saved progress and opens the activity from the game picker
        /// (through engine 1 when the train menu shows first).
        /// </summary>
        private static TestGame Open(char lastLetter, bool engineFiveUnlocked)
        {
            // The prepare action runs on the fresh prefs file before the scene is built, so the
            // purchase and these option values are set before the game first reads them.
            var game = new TestGame(() =>
            {
                Device.DeviceNativePlugin.MarkPurchased();
                new OptionsProvider { SortBoxes_LastLetter = lastLetter, MenuEnabledTrain5 = engineFiveUnlocked };
            });
            game.Do("tap ButtonPlay");
            // The play button may lead to the train menu first; Train1 then goes on to the game
            // picker.
            if (game.CurrentPage == "SelectTrainPage")
            {
                game.Do("tap Train1");
            }
            game.Do("tap SortBoxesPageButton");
            // Fails here, rather than in the test, if the activity did not open.
            Assert.Equal("SortBoxesPage", game.CurrentPage);
            return game;
        }

        /// <summary>
        /// Plays the letters from the first visit on, tapping next between them.
        /// </summary>
        private static void PlayLetters(TestGame game, string letters)
        {
            // The long first-visit wait happens once, before the first letter only.
            game.Do(FirstTaskWait);
            foreach (char letter in letters)
            {
                // Every letter after the first needs a tap on next and the shorter wait first.
                if (letter != letters[0])
                {
                    game.Do("tap NextButtonHint\n" + NextTaskWait);
                }
                SolveLetter(game, letter);
            }
        }

        /// <summary>
        /// From the car's arrival with the upper-case boxes to the closed door and the next button.
        /// </summary>
        private static void SolveLetter(TestGame game, char letter)
        {
            Assert.Equal(letter, Train.CurrentWagon.GetLetter());
            AssertCarBoxes(letter, "upper");
            // These are the same steps and waits as the first test: door, upper load, 2.6 s, lower
            // load, 2.4 s.
            OpenDoor(game);
            LoadBox(game, letter);
            game.Do("wait 2600");
            AssertCarBoxes(letter, "lower");
            LoadBox(game, letter);
            game.Do("wait 2400");
            Assert.True(game.Find("SortBoxesPage/NextButtonHint").activeInHierarchy);
        }

        private static void OpenDoor(TestGame game)
        {
            Vector2 door = Program.ScreenCentre(Train.CurrentWagon.DoorView.gameObject);
            // 150 px left is past halfway, so the door stays open; 1.1 s lets it finish sliding.
            Drag(game, door, door + new Vector2(-150f, 0f));
            game.Do("wait 1100");
        }

        private static void LoadBox(TestGame game, char letter)
        {
            // Single fails if no box, or more than one box, carries the letter.
            Box box = CarBoxes().Single(b => b.GetLettert() == letter);
            Drag(game, Program.ScreenCentre(box.gameObject), Program.ScreenCentre(Train.CurrentWagon.gameObject));
            // A box counts as loaded only when the drop has reparented it to the current wagon.
            Assert.Same(Train.CurrentWagon.transform, box.transform.parent);
        }

        /// <summary>
        /// The car carries three boxes of the case, one of them the letter's; 'x' only when it is
        /// the letter.
        /// </summary>
        private static void AssertCarBoxes(char letter, string letterCase)
        {
            List<Box> boxes = CarBoxes();
            Assert.Equal(3, boxes.Count);
            // Each sprite name is built from the case and the box's own letter, e.g. image-lower-b
            // for a 'b' box in the lower-case round.
            Assert.All(boxes, b => Assert.Equal("image-" + letterCase + "-" + b.GetLettert(), b.Answer.spriteName));
            Assert.Single(boxes, b => b.GetLettert() == letter);
            // 'x' may be among the three only when it is the letter itself; for 'w' no x box may
            // appear.
            Assert.Equal(letter == 'x', boxes.Any(b => b.GetLettert() == 'x'));
        }

        private static List<Box> CarBoxes()
        {
            // Scans every engine object and keeps active Box components whose parent's name ends
            // in Section.
            return Engine.Objects
                .Select(o => o.GetComponent<Box>())
                .Where(b => b != null && b.gameObject.activeInHierarchy && b.transform.parent.name.EndsWith("Section"))
                .ToList();
        }

        private static void Drag(TestGame game, Vector2 from, Vector2 to)
        {
            // Invariant culture writes dots as decimal points whatever the test culture is; the
            // same from and to give a tap.
            game.Do(string.Format(CultureInfo.InvariantCulture, "down {0} {1}\nmove {2} {3}\nup", from.x, from.y, to.x, to.y));
        }
    }
}
