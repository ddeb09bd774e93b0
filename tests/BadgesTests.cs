/*
 * Runs the badges page in a TestGame. A setup callback given to the constructor can seed saved
 * badges and options, and game.Do plays a script of taps, drags and waits in milliseconds. The
 * checks read the scene, the sound lines in game.Output and the stored options through
 * Application.AppOptions. The page is entered either directly with BadgesPageNavigationArgs(true),
 * which offers new badges in the pockets, or from the menu through ButtonPlay and ButtonBadges,
 * which only restores saved ones. Save stores badges through a fresh OptionsProvider.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.Scripts;
using Assets.Scripts.Pages.Badges;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 7: the badges page; new badges after a set, saved badges, the board slider and its
    /// hint, and the reset.
    /// </summary>
    public class BadgesTests
    {
        [Fact]
        public void NewBadgeDroppedOnABoardStaysThereAndIsSaved()
        {
            using (var game = new TestGame())
            {
                var page = game.Scene.Badges;
                // As each activity does after a finished letter set.
                ApplicationBase.NavigationController.NavitageTo(page, new BadgesPageNavigationArgs(true));
                // With true in the navigation args the page fills every pocket with one new badge,
                // and it keeps the next button's hint hidden until one is placed.
                game.Do("wait 100");
                Assert.All(page.PocketPositions, pocket => Assert.Single(pocket.GetComponentsInChildren<Badge>(true)));
                Assert.False(page.NextButtonHint.gameObject.activeSelf);

                // Released at world (-390, 0), over board 0 but sticking out of its left edge.
                game.Do("drag Pocket0/Badge(Clone) -60 250\nwait 100");
                var board = page.Boards[0];
                var badge = Assert.Single(board.GetComponentsInChildren<Badge>(true));
                // The drop left the badge partly outside the board, so the page shifts it right
                // until the image's left bound equals the board's, to three decimals, while y
                // stays at the drop height 0.
                Assert.Equal(board.CalculateBounds(null).min.x, badge.BadgeImage.CalculateBounds(null).min.x, 3);
                Assert.Equal(0f, badge.transform.position.y, 3);
                // The badge image sits one depth above its board, so it draws in front of it.
                Assert.Equal(board.depth + 1, badge.BadgeImage.depth);
                Assert.Contains("sound: play Sounds/effects/click", game.Output);
                // Placing one badge takes the other offered badges out of every pocket.
                Assert.All(page.PocketPositions, pocket => Assert.Empty(pocket.GetComponentsInChildren<Badge>(true)));

                // Exactly one record is stored, holding the sprite name, board index 0 and the
                // badge's local position on that board.
                var saved = Assert.Single(Application.AppOptions.GetBadges());
                Assert.Equal(badge.BadgeImage.spriteName, saved.Name);
                Assert.Equal(0, saved.BoardNumber);
                Assert.Equal(badge.transform.localPosition.x, saved.X);
                Assert.Equal(badge.transform.localPosition.y, saved.Y);

                // The next button is back and its hint hand shows after 10 s; next returns.
                Assert.True(page.NextButtonHint.gameObject.activeSelf);
                // 10100 ms is the 10 s hint delay plus 100 ms of margin.
                game.Do("wait 10100");
                Assert.True(page.NextButtonHint.transform.Find("Hint hand").gameObject.activeSelf);
                game.Do("tap NextButtonHint\nwait 100");
                Assert.Equal("MenuPage", game.CurrentPage);
            }
        }

        [Fact]
        public void NewBadgesLeaveOutTheOnesAlreadyOwned()
        {
            // Names 1 to 27 are owned, on board 1 when odd and board 0 when even, so only the
            // remaining names may be offered. Sorting by name makes pocket order irrelevant.
            var owned = Enumerable.Range(1, 27).Select(i => new BadgeModel(i.ToString(), 0f, 0f, i % 2)).ToArray();
            using (var game = new TestGame(() => Save(owned)))
            {
                var page = game.Scene.Badges;
                ApplicationBase.NavigationController.NavitageTo(page, new BadgesPageNavigationArgs(true));
                game.Do("wait 100");
                var offered = page.PocketPositions.SelectMany(pocket => pocket.GetComponentsInChildren<Badge>(true));
                Assert.Equal(new[] { "28", "29", "30" }, offered.Select(b => b.BadgeImage.spriteName).OrderBy(n => n));
            }
        }

        [Fact]
        public void SavedBadgesReturnToTheirBoardsAndAMoveSavesTheNewPlace()
        {
            using (var game = new TestGame(() => Save(new BadgeModel("7", -300f, 20f, 0), new BadgeModel("8", -50f, -30f, 1))))
            {
                var page = game.Scene.Badges;
                // Opening from the menu, without the new-badge flag, only restores saved badges,
                // so the pockets stay empty and the next button is shown at once.
                game.Do("tap ButtonPlay\nwait 100\ntap ButtonBadges\nwait 100");
                var first = Assert.Single(page.Boards[0].GetComponentsInChildren<Badge>(true));
                var second = Assert.Single(page.Boards[1].GetComponentsInChildren<Badge>(true));
                Assert.Equal("7", first.BadgeImage.spriteName);
                Assert.Equal(new Vector3(-300f, 20f, 0f), first.transform.localPosition);
                Assert.Equal(new Vector3(-50f, -30f, 0f), second.transform.localPosition);
                Assert.All(page.PocketPositions, pocket => Assert.Empty(pocket.GetComponentsInChildren<Badge>(true)));
                Assert.True(page.NextButtonHint.gameObject.activeSelf);

                // Half a slide shows both boards; board 0's badge (world 150, 80) is moved onto
                // board 1 (world -450, 60) at world (-200, 100).
                game.Do("drag SliderHandle 450 0\nwait 100");
                // The offset (-350, 20) takes the badge from world (150, 80) to the drop point
                // (-200, 100).
                game.Do("drag Board0/Badge(Clone) -350 20\nwait 100");
                Assert.Equal(page.Boards[1].transform, first.transform.parent);
                var moved = Application.AppOptions.GetBadges().Single(b => b.Name == "7");
                Assert.Equal(1, moved.BoardNumber);
                // The stored position is local to board 1: (-200 - (-450), 100 - 60) = (250, 40),
                // checked to two decimals.
                Assert.Equal(250f, moved.X, 2);
                Assert.Equal(40f, moved.Y, 2);
                // Moving rewrites the existing record rather than adding one, so the count stays
                // 2.
                Assert.Equal(2, Application.AppOptions.GetBadges().Count);
            }
        }

        [Fact]
        public void SlidingHintPlaysOnceWithTouchesOffUntilItEnds()
        {
            var five = Enumerable.Range(0, 5).Select(i => new BadgeModel((i + 1).ToString(), i * 120f - 240f, 50f, 0)).ToArray();
            using (var game = new TestGame(() => Save(five)))
            {
                var page = game.Scene.Badges;
                var camera = game.Scene.Camera.GetComponent<UICamera>();
                // 900 ms after opening, the hint has not started, so the UICamera still takes
                // touches.
                game.Do("tap ButtonPlay\nwait 100\ntap ButtonBadges\nwait 900");
                Assert.True(camera.enabled);
                // By 2300 ms the hint is running: touches are off through the disabled camera, a
                // hint hand is a child of the slider handle, and the layout has moved past x 50.
                game.Do("wait 1400");
                Assert.False(camera.enabled);
                Assert.NotNull(page.SliderHandle.transform.Find("Hint hand"));
                Assert.True(page.SliderLayout.transform.localPosition.x > 50f);

                // At 3700 ms the hint is over and touches are back. Its own slide does not count
                // as one, so IsBoardNeverSlided is still true.
                game.Do("wait 1400");
                Assert.True(camera.enabled);
                Assert.Null(page.SliderHandle.transform.Find("Hint hand"));
                Assert.Equal(0f, page.SliderLayout.transform.localPosition.x, 3);
                Assert.True(Application.AppOptions.IsBoardNeverSlided);

                // The handle slides the boards, clamped to 0 .. 90% of the layout's width.
                game.Do("drag SliderHandle 2000 0");
                // An offset of 2000 overshoots, so the layout stops at 90% of its width; the
                // reverse drag stops at 0.
                Assert.Equal(page.SliderLayout.width * 0.9f, page.SliderLayout.transform.localPosition.x, 3);
                game.Do("drag SliderHandle -2000 0");
                Assert.Equal(0f, page.SliderLayout.transform.localPosition.x, 3);
                // Only a drag by the player clears IsBoardNeverSlided.
                Assert.False(Application.AppOptions.IsBoardNeverSlided);

                // Once slid, the hint no longer plays.
                game.Do("tap HomeButton\nwait 100\ntap ButtonPlay\nwait 100\ntap ButtonBadges\nwait 2000");
                Assert.True(camera.enabled);
                Assert.Null(page.SliderHandle.transform.Find("Hint hand"));
            }
        }

        [Fact]
        public void ResetAfterConfirmationClearsProgressAndHidesPickerButton()
        {
            using (var game = new TestGame(() =>
                {
                    Save(new BadgeModel("3", 0f, 0f, 0), new BadgeModel("4", 100f, 0f, 1));
                    var options = new OptionsProvider();
                    options.ConnectDots_TaskIndex = 2;
                    // Music is turned off before the reset so the later check can show that the
                    // reset keeps this setting.
                    options.PlayBackgroundMusic = false;
                }))
            {
                var page = game.Scene.Badges;
                game.Do("tap ButtonPlay\nwait 100\ntap ButtonBadges\nwait 100");
                // With saved badges the reset button is shown; after the confirmed reset below it
                // is hidden.
                Assert.True(page.ButtonReset.gameObject.activeSelf);

                game.Do("tap ButtonReset\nwait 100");
                Assert.Equal("Rewards Reset", game.Find("UIRoot/TextPopUp/Title").GetComponent<UILabel>().text);
                game.Do("tap CancelButton\nwait 100");
                Assert.Null(game.Find("UIRoot/TextPopUp"));
                Assert.Equal(2, Application.AppOptions.GetBadges().Count);

                // Confirming clears the badges on the boards and in storage and sets the
                // connect-the-dots task index back to 0, while the page stays open.
                game.Do("tap ButtonReset\nwait 100\ntap OkButton\nwait 100");
                Assert.Null(game.Find("UIRoot/TextPopUp"));
                Assert.Equal("BadgesPage", game.CurrentPage);
                Assert.False(page.ButtonReset.gameObject.activeSelf);
                Assert.Empty(page.Boards.SelectMany(b => b.GetComponentsInChildren<Badge>(true)));
                Assert.Empty(Application.AppOptions.GetBadges());
                // The stored key itself is deleted, not just left empty.
                Assert.False(PlayerPrefs.HasKey("BadgeImage0Value"));
                Assert.Equal(0, Application.AppOptions.ConnectDots_TaskIndex);
                Assert.False(Application.AppOptions.PlayBackgroundMusic);

                // With no badges left, the select-game page hides its badges button.
                game.Do("tap HomeButton\nwait 100\ntap ButtonPlay\nwait 100");
                Assert.Equal("SelectGamePage", game.CurrentPage);
                Assert.False(game.Scene.SelectGame.ButtonBadges.activeSelf);
            }
        }

        /// <summary>
        /// Writes the given badges through a fresh OptionsProvider. The tests call it from the
        /// TestGame setup callback so the badges are stored before the page reads them.
        /// </summary>
        private static void Save(params BadgeModel[] badges)
        {
            new OptionsProvider().SaveBadges(new List<BadgeModel>(badges));
        }
    }
}
