/*
 * Fills the menu, game-picker and train-menu pages and builds the more-games and popup prefabs
 * inside a GameScene. GameScene.Build calls Fill after every page object exists, because buttons
 * here link to other pages. It calls the three prefab methods later and hands their results to the
 * Application. Each page gets an atlas holding the sprite names its buttons show, and each button
 * is a SceneKit object given extra components that carry its behaviour.
 */
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.MoreGames;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Popup;
using Assets.Scripts;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// The menu, game picker, train menu and more-games pages, and the popup and more-games prefabs.
    /// </summary>
    public static class MenuScenes
    {
        public static void Fill(GameScene scene)
        {
            FillMenu(scene);
            FillSelectGame(scene);
            FillSelectTrain(scene);
            // The more-games page gets only a home button here.
            SceneKit.HomeButton(scene, scene.MoreGames.gameObject);
        }

        private static void FillMenu(GameScene scene)
        {
            var page = scene.Menu;
            GameObject go = page.gameObject;
            // The atlas starts with the four 240x120 button sprites; the four music states are
            // added at 100x100.
            var atlas = SceneKit.Atlas(scene, "MenuAtlas", 240, 120, "button_play", "button_more_games", "button_full_version", "button_rate");
            SceneKit.AddSprites(atlas, 100, 100, "music_up", "music_down", "music_no_up", "music_no_down");

            page.ButtonPlay = SceneKit.Button(go, "ButtonPlay", atlas, "button_play", 0f, 0f, 240, 120, 1);
            page.ButtonMoreGames = SceneKit.Button(go, "ButtonMoreGames", atlas, "button_more_games", 0f, -250f, 240, 120, 1);
            // Tapping more games targets the MoreGames page object.
            page.ButtonMoreGames.AddComponent<UIButtonNavigateTo>().TargetPanel = scene.MoreGames.gameObject;

            var music = SceneKit.Button(go, "ButtonMusic", atlas, "music_up", 452f, 324f, 100, 100, 1);
            page.ButtonMusic = music.AddComponent<UIImageButtonSimple>();
            // The music control is handed the button's own sprite to change.
            page.ButtonMusic.TargetUiSprite = music.GetComponent<UISprite>();

            // Both layouts carry a child-locked rate button; the lite one also offers the full version.
            page.FullVersionLayout = SceneKit.Node(go, "FullVersionLayout", 0f, 0f);
            page.LiteVersionLayout = SceneKit.Node(go, "LiteVersionLayout", 0f, 0f);
            page.RateThisAppButtons = new List<UIButtonLockable>
            {
                RateButton(page.FullVersionLayout, atlas),
                RateButton(page.LiteVersionLayout, atlas)
            };
            // The full-version offer exists only in the lite layout, above that layout's rate
            // button.
            page.ButtonGetFullVersion = SceneKit.Button(page.LiteVersionLayout, "ButtonGetFullVersion", atlas, "button_full_version", 0f, -125f, 240, 120, 1);
            page.ButtonGetFullVersion.AddComponent<UIButtonSimple>();

            page.TrainsMenuPage = scene.SelectTrain;
            page.SelectGamePage = scene.SelectGame;
        }

        private static UIButtonLockable RateButton(GameObject layout, UIAtlas atlas)
        {
            var button = SceneKit.Button(layout, "ButtonRate", atlas, "button_rate", 380f, -300f, 240, 120, 1).AddComponent<UIButtonLockable>();
            // Child lock is on for both rate buttons, unlike the badges reset button, which turns
            // it off.
            button.UseChildLock = true;
            return button;
        }

        private static void FillSelectGame(GameScene scene)
        {
            var page = scene.SelectGame;
            GameObject go = page.gameObject;
            var atlas = SceneKit.Atlas(scene, "SelectGameAtlas", 240, 240, "game-1", "badges");
            SceneKit.HomeButton(scene, go);

            var dots = SceneKit.Button(go, "ConnectTheDotsButton", atlas, "game-1", -300f, 130f, 240, 240, 1);
            // Only the first game's collider is kept, and it is paired with the ConnectTheDots
            // page rather than made a blockable button.
            page.ConnectTheDotsButton = dots.GetComponent<BoxCollider>();
            page.ConnectTheDotsPage = scene.ConnectTheDots;
            page.ButtonBadges = SceneKit.Button(go, "ButtonBadges", atlas, "badges", 400f, 300f, 160, 160, 1);
            page.BadgesPage = scene.Badges;

            // targets and places are paired by index, and button i uses the sprites game-(i+2).
            // For example, i=2 gives SortBoxes, showing "game-4-locked" at (-150,-170) and named
            // "SortBoxesPageButton" after its target's object.
            var targets = new PageBase[] { scene.TraceLetters, scene.SelectLetter, scene.SortBoxes, scene.ConnectWagons };
            var places = new[] { new Vector2(0f, 130f), new Vector2(300f, 130f), new Vector2(-150f, -170f), new Vector2(150f, -170f) };
            page.BlockableButtons = new List<UIButtonBlockable>();
            for (int i = 0; i < targets.Length; i++)
            {
                string name = "game-" + (i + 2);
                SceneKit.AddSprites(atlas, 240, 240, name, name + "-locked");
                // Each button starts on its locked sprite; EnabledImage and DisabledImage hold the
                // unlocked and locked names added just above.
                var button = SceneKit.Button(go, targets[i].name + "Button", atlas, name + "-locked", places[i].x, places[i].y, 240, 240, 1)
                    .AddComponent<UIButtonBlockable>();
                button.TargetPanel = targets[i].gameObject;
                button.CurrentPage = page;
                button.EnabledImage = name;
                button.DisabledImage = name + "-locked";
                page.BlockableButtons.Add(button);
            }
        }

        /// <summary>
        /// Engine 1 is always free; engines 2 to 6 (ButtonTrains) unlock as the activities are
        /// finished. Each stores the chosen engine and opens the game picker.
        /// </summary>
        private static void FillSelectTrain(GameScene scene)
        {
            var page = scene.SelectTrain;
            GameObject go = page.gameObject;
            // engine-1 is added with the atlas, so the loop adds the unlocked sprite only for
            // engines 2 to 6, and the locked sprite for all six.
            var atlas = SceneKit.Atlas(scene, "SelectTrainAtlas", 300, 200, "engine-1");
            SceneKit.HomeButton(scene, go);
            for (int number = 1; number <= 6; number++)
            {
                string name = "engine-" + number;
                SceneKit.AddSprites(atlas, 300, 200, name + "-locked");
                if (number > 1)
                {
                    SceneKit.AddSprites(atlas, 300, 200, name);
                }
                // Two rows of three: numbers 1 to 3 sit at y 150 and 4 to 6 at y -150, with x
                // cycling through -320, 0 and 320, so engine 5 lands at (0,-150).
                float x = -320f + ((number - 1) % 3) * 320f;
                float y = number <= 3 ? 150f : -150f;
                var button = SceneKit.Button(go, "Train" + number, atlas, name + "-locked", x, y, 300, 200, 2).AddComponent<UIButtonTrain>();
                button.Number = number;
                // Only engine 1 starts enabled. Every engine shows its locked sprite first and
                // targets the game picker.
                button.IsEnabled = number == 1;
                button.EnabledImage = name;
                button.DisabledImage = name + "-locked";
                button.DisabledSound = "effects/train_locked";
                button.TargetPage = scene.SelectGame;
                if (number > 1)
                {
                    // ButtonTrains is added to but not created here, so the page must already hold
                    // a list; engine 1 is left out of it.
                    page.ButtonTrains.Add(button);
                }
            }
        }

        /// <summary>
        /// The more-games list, listing a few of the maker's app ids.
        /// </summary>
        public static GameObject MoreGamesPrefab(GameScene scene)
        {
            var prefab = SceneKit.Prefab(scene, "MoreGames");
            var moreGames = prefab.AddComponent<UIMoreGames>();
            // The prefab holds only the list component with three ids.
            moreGames.AppIds = new List<string> { "com.example.abc.trains", "com.example.abc.numbers", "com.example.abc.colors" };
            return prefab;
        }

        /// <summary>
        /// Text popup: a full-screen shade that takes the touches, title, message, Ok and Cancel.
        /// </summary>
        public static GameObject TextPopUpPrefab(GameScene scene)
        {
            var prefab = SceneKit.Prefab(scene, "TextPopUp");
            prefab.AddComponent<UIPanel>();
            // The popup component sits on the prefab root, together with its own panel.
            var popup = prefab.AddComponent<TextPopUp>();
            // The 1024x768 shade at depth 0 is tappable, which gives touches across the whole
            // screen a target under the popup.
            SceneKit.Tappable(SceneKit.Widget<UISprite>(prefab, "Shade", 0f, 0f, 1024, 768, 0));
            popup.Title = SceneKit.Label(prefab, "Title", "", 0f, 150f, 600, 60, 2);
            popup.Message = SceneKit.Label(prefab, "Message", "", 0f, 50f, 600, 120, 2);
            popup.OkButton = SceneKit.Button(prefab, "OkButton", scene.UiAtlas, "button_next", -150f, -120f, 200, 80, 3);
            // Button labels are children of their buttons at depth 4, one above the buttons; Title
            // and Message start empty.
            popup.OkButtonLabel = SceneKit.Label(popup.OkButton, "OkButtonLabel", "Ok", 0f, 0f, 200, 80, 4);
            // Ok and Cancel reuse the shared UiAtlas sprites button_next and button_back.
            popup.CancelButton = SceneKit.Button(prefab, "CancelButton", scene.UiAtlas, "button_back", 150f, -120f, 200, 80, 3);
            popup.CancelButtonLabel = SceneKit.Label(popup.CancelButton, "CancelButtonLabel", "Cancel", 0f, 0f, 200, 80, 4);
            return prefab;
        }

        /// <summary>
        /// Image popup: a full-screen shade, the background picture, Yes and Cancel.
        /// </summary>
        public static GameObject ImagePopUpPrefab(GameScene scene)
        {
            var prefab = SceneKit.Prefab(scene, "ImagePopUp");
            prefab.AddComponent<UIPanel>();
            var popup = prefab.AddComponent<ImagePopUp>();
            // The same shade as the text popup; the picture sits at depth 1, under the buttons at
            // depth 2.
            SceneKit.Tappable(SceneKit.Widget<UISprite>(prefab, "Shade", 0f, 0f, 1024, 768, 0));
            popup.Background = SceneKit.Texture(prefab, "Background", null, 0f, 0f, 600, 400, 1);
            popup.YesButton = SceneKit.Button(prefab, "YesButton", scene.UiAtlas, "button_next", -120f, -140f, 200, 80, 2);
            popup.CancelButton = SceneKit.Button(prefab, "CancelButton", scene.UiAtlas, "button_back", 120f, -140f, 200, 80, 2);
            return prefab;
        }
    }
}
