using Assets.FenvilorLib.Unity3D.Input;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.Scripts;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// The TraceLetters page's objects: the game layout holding the rails and the train, the touch
    /// layout, the next button with its hint, the whistle overlay and the debug prefabs.
    /// </summary>
    public static class TraceLettersScene
    {
        /// <summary>
        /// The design size the page lays the letters out in.
        /// </summary>
        private static readonly Vector2 DesignSize = new Vector2(2048, 1536);

        public static void Fill(GameScene scene)
        {
            var page = scene.TraceLetters;
            GameObject go = page.gameObject;
            var atlas = SceneKit.Atlas(scene, "TraceLettersAtlas", 8, 8, "white");

            // The page places rails and train in design units (scaled) from the top-left corner of
            // the design area, which fills the screen centred, and reads touches in that space.
            Vector2 display = DesignSize * Stretch.FindScaleCoefficientUniformToFill(Stretch.ScreenSize, DesignSize);
            page.ScaleObject = SceneKit.Node(go, "ScaleObject", 0f, 0f).transform;
            page.ScaleObjectCoeff = Vector3.one;
            var layout = SceneKit.Node(page.ScaleObject.gameObject, "GameLayout", -display.x / 2f, display.y / 2f);
            page.LettersBackgroundPartsLayout = SceneKit.Node(layout, "LettersBackgroundPartsLayout", 0f, 0f);
            page.Train = SceneKit.Texture(layout, "Train", null, 0f, 0f, 70, 110, 50);
            page.Train.gameObject.AddComponent<BoxCollider>();
            // The page takes the train's bounds in the touch layout's space: it must be the UI root's.
            page.TouchLayout = SceneKit.Node(go, "TouchLayout", 0f, 0f).AddComponent<PointerManipulationReporter>();

            page.HomeButton = SceneKit.HomeButton(scene, go);
            page.NextButton = SceneKit.Button(go, "NextButton", scene.UiAtlas, "button_next", 452f, -324f, 100, 100, 100);
            page.NextButtonHint = SceneKit.NextButtonHint(SceneKit.Node(go, "NextButtonHint", 0f, 0f), page.NextButton);

            page.AchivementsLayout = SceneKit.Node(go, "AchivementsLayout", 0f, 0f);
            page.AchivementsBackground = SceneKit.Sprite(page.AchivementsLayout, "AchivementsBackground", atlas, "white", 0f, 0f, 1024, 768, 90);
            page.Whistle = SceneKit.Texture(page.AchivementsLayout, "Whistle", null, 0f, 0f, 300, 300, 91).gameObject;
            page.Whistle.SetActive(false);

            page.DebugLinePrefub = DebugLinePrefab(scene);
            page.DebugCirclePrefub = DebugCirclePrefab(scene);
            page.ShowDebugData = false;

            page.TrainMenuPage = scene.SelectTrain;
            page.AchivementsPage = scene.Badges;
        }

        /// <summary>
        /// A stroke drawn as a texture stretched right of its left edge.
        /// </summary>
        private static GameObject DebugLinePrefab(GameScene scene)
        {
            var prefab = SceneKit.Prefab(scene, "DebugLine");
            var texture = prefab.AddComponent<UITexture>();
            texture.pivot = UIWidget.Pivot.Left;
            var line = prefab.AddComponent<Line>();
            line.Widget = texture;
            line.Texture = texture;
            return prefab;
        }

        /// <summary>
        /// An arc's circle with markers at its centre, ends and middle.
        /// </summary>
        private static GameObject DebugCirclePrefab(GameScene scene)
        {
            var prefab = SceneKit.Prefab(scene, "DebugCircle");
            var circle = prefab.AddComponent<DebugCircle>();
            circle.Circle = SceneKit.Texture(prefab, "Circle", null, 0f, 0f, 20, 20, 50);
            circle.Start = SceneKit.Texture(prefab, "Start", null, 0f, 0f, 10, 10, 51);
            circle.End = SceneKit.Texture(prefab, "End", null, 0f, 0f, 10, 10, 51);
            circle.Middle = SceneKit.Texture(prefab, "Middle", null, 0f, 0f, 10, 10, 51);
            circle.CenterDot = SceneKit.Texture(prefab, "CenterDot", null, 0f, 0f, 10, 10, 51);
            return prefab;
        }
    }
}
