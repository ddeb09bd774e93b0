using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Input;
using Assets.Scripts;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// The ConnectTheDots page's objects: background, rails, layouts the page fills with stations,
    /// boards and dots, the drawn line, the train, the hint hand, the next button with its hint,
    /// the whistle overlay and the atlases of every task and engine.
    /// </summary>
    public static class ConnectTheDotsScene
    {
        /// <summary>
        /// The task names in task order; each names its background, rails and atlas files.
        /// </summary>
        private static readonly string[] TaskNames = { "abcd", "efg", "hijk", "lmnop", "qrs", "tuv", "wxyz" };

        /// <summary>
        /// Every facing of the train the routes use.
        /// </summary>
        private static readonly int[] TrainAngles = { 0, 45, 90, 135, 180, 225, 250, 270, 290, 315 };

        public static void Fill(GameScene scene)
        {
            var page = scene.ConnectTheDots;
            GameObject go = page.gameObject;
            var atlas = SceneKit.Atlas(scene, "ConnectTheDotsAtlas", 8, 8, "white");

            // The page code sizes and places these; they all sit at the page origin, so the
            // layouts share the background's space, as the touch conversion expects.
            page.BackgroundColor = SceneKit.Sprite(go, "BackgroundColor", atlas, "white", 0f, 0f, 1024, 768, 0);
            page.BackgroundImage = SceneKit.Texture(go, "BackgroundImage", null, 0f, 0f, 1024, 768, 1);
            page.RailsTexture = SceneKit.Texture(go, "RailsTexture", null, 0f, 0f, 1024, 500, 2);
            page.RailsMaterial = new Material();
            page.LayoutBoards = SceneKit.Node(go, "LayoutBoards", 0f, 0f);
            page.LayoutDots = SceneKit.Node(go, "LayoutDots", 0f, 0f);
            page.Line = LineObject(go);
            page.Train = SceneKit.Sprite(go, "Train", null, null, 0f, 0f, 120, 70, 50);
            page.Hand = SceneKit.Texture(go, "Hand", "Images/hand", 0f, 0f, 100, 120, 60);
            page.TouchLayout = SceneKit.Node(go, "TouchLayout", 0f, 0f).AddComponent<PointerManipulationReporter>();

            page.HomeButton = SceneKit.HomeButton(scene, go);
            page.NextButton = SceneKit.Button(go, "NextButton", scene.UiAtlas, "button_next", 452f, -324f, 100, 100, 100);
            page.NextButtonHint = SceneKit.NextButtonHint(SceneKit.Node(go, "NextButtonHint", 0f, 0f), page.NextButton);

            var layout = SceneKit.Node(go, "AchievementLayout", 0f, 0f);
            page.AchievementLayout = layout.AddComponent<WhistleAchievementLayout>();
            page.AchievementLayout.Background = SceneKit.Sprite(layout, "Background", atlas, "white", 0f, 0f, 1024, 768, 90);
            page.AchievementLayout.Whistle = SceneKit.Texture(layout, "Whistle", null, 0f, 0f, 300, 300, 91);

            page.DotsAtlas = SceneKit.Atlas(scene, "DotsAtlas", 80, 80, "dot_normal", "dot_highlighted");
            FillTasks(scene, page);
            FillTrains(scene, page);

            page.AchievementsPage = scene.Badges;
            page.TrainsMenu = scene.SelectTrain;
        }

        /// <summary>
        /// The line drawn from the last joined dot to the finger: a texture stretched to the right
        /// of its left edge.
        /// </summary>
        private static Line LineObject(GameObject page)
        {
            var line = SceneKit.Node(page, "Line", 0f, 0f).AddComponent<Line>();
            var texture = SceneKit.Texture(line.gameObject, "LineTexture", null, 0f, 0f, 0, 15, 40);
            texture.pivot = UIWidget.Pivot.Left;
            line.Widget = texture;
            line.Texture = texture;
            line.Color = new Color(0.6f, 0.3f, 0.1f, 1f);
            line.Depth = 40;
            return line;
        }

        /// <summary>
        /// Per task: the background, the rails and their mask, and the atlas of its stations and
        /// boards (station-L, board-L-off, board-L-on for each letter L of the task).
        /// </summary>
        private static void FillTasks(GameScene scene, ConnectTheDotsPage page)
        {
            page.TasksAtlases = new List<UIAtlas>();
            page.TasksAtlasesPath = new List<string>();
            page.Backgrounds = new List<Texture2D>();
            page.BackgroundsPath = new List<string>();
            page.Rail = new List<ConnectTheDotsPage.Rails>();
            foreach (var name in TaskNames)
            {
                var atlas = SceneKit.Atlas(scene, "TasksAtlas-" + name, 260, 200);
                foreach (var letter in name)
                {
                    SceneKit.AddSprites(atlas, 260, 200, "station-" + letter);
                    SceneKit.AddSprites(atlas, 190, 150, "board-" + letter + "-off", "board-" + letter + "-on");
                }
                page.TasksAtlases.Add(atlas);
                page.TasksAtlasesPath.Add("Images/connect_dots/atlas-" + name);
                page.Backgrounds.Add(null);
                page.BackgroundsPath.Add("Images/connect_dots/background-" + name);
                page.Rail.Add(new ConnectTheDotsPage.Rails
                {
                    RailPath = "Images/connect_dots/rails-" + name,
                    RailMaskPath = "Images/connect_dots/rails-" + name + "-mask"
                });
            }
        }

        /// <summary>
        /// Per engine n: an atlas of train-n-ANGLE sprites, sized by the facing.
        /// </summary>
        private static void FillTrains(GameScene scene, ConnectTheDotsPage page)
        {
            page.TrainsAtlases = new List<UIAtlas>();
            page.TrainsAtlasesPath = new List<string>();
            for (int number = 1; number <= 6; number++)
            {
                var atlas = SceneKit.Atlas(scene, "TrainsAtlas-" + number, 240, 140);
                foreach (var angle in TrainAngles)
                {
                    string spriteName = "train-" + number + "-" + angle;
                    if (angle % 180 == 0)
                    {
                        SceneKit.AddSprites(atlas, 240, 140, spriteName);
                    }
                    else if (angle % 90 == 0)
                    {
                        SceneKit.AddSprites(atlas, 140, 240, spriteName);
                    }
                    else if (angle % 45 == 0)
                    {
                        SceneKit.AddSprites(atlas, 210, 190, spriteName);
                    }
                    else
                    {
                        SceneKit.AddSprites(atlas, 170, 230, spriteName);
                    }
                }
                page.TrainsAtlases.Add(atlas);
                page.TrainsAtlasesPath.Add("Images/connect_dots/trains-" + number);
            }
        }
    }
}
