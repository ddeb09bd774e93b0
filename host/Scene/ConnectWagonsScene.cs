using System.Linq;
using Assets.Scripts.Pages.ConnectWagons;
using Assets.Scripts.Pages.TraceLetters;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// The ConnectWagons page's objects: two rows (TopLine above BottomLine) of a left and a right
    /// engine with a draggable wagon between them, the shade, the next button and the whistle
    /// overlay.
    /// </summary>
    public static class ConnectWagonsScene
    {
        /// <summary>
        /// Where each row's trains start: the gap between them holds the wagon.
        /// </summary>
        private const float TrainStartX = 110f;

        public static void Fill(GameScene scene)
        {
            var page = scene.ConnectWagons;
            GameObject go = page.gameObject;
            var atlas = SceneKit.Atlas(scene, "ConnectWagonsAtlas", 60, 80, LettersSet.AllLetters().Select(l => l.ToString()).ToArray());
            SceneKit.AddSprites(atlas, 8, 8, "white");

            page.GameLayout = SceneKit.Texture(go, "GameLayout", null, 0f, 0f, 1024, 768, 0);
            page.TopLine = Line(page.GameLayout.gameObject, "TopLine", atlas, 60f);
            page.BottomLine = Line(page.GameLayout.gameObject, "BottomLine", atlas, -300f);

            // The top wagon's hint clip; the page enables it for the letter a.
            var hint = page.TopLine.Wagon.gameObject.AddComponent<Animator>();
            hint.ClipLength = 2f;
            hint.EventName = "HintFinished";
            hint.enabled = false;
            page.TopLine.Wagon.HintAnimation = hint;

            // The shade takes no touches: it stays (transparent) after the next letter is shown.
            page.ShadowLayout = SceneKit.Sprite(go, "ShadowLayout", atlas, "white", 0f, 0f, 1024, 768, 50);
            page.ShadowLayout.color = new Color(0, 0, 0, 0);
            page.ShadowLayout.gameObject.SetActive(false);

            var next = SceneKit.Button(go, "NextButton", scene.UiAtlas, "button_next", 430f, -20f, 100, 100, 20);
            next.SetActive(false);
            page.NextButton = SceneKit.NextButtonHint(next, next);

            page.HomeButton = SceneKit.HomeButton(scene, go);

            page.WhistleLayout = SceneKit.Node(go, "WhistleLayout", 0f, 0f);
            page.AchivementsBackground = SceneKit.Sprite(page.WhistleLayout, "AchivementsBackground", atlas, "white", 0f, 0f, 1024, 768, 60);
            page.Whistle = SceneKit.Texture(page.WhistleLayout, "Whistle", null, 0f, 0f, 300, 300, 61).gameObject;
            page.Whistle.SetActive(false);
            page.WhistleLayout.SetActive(false);

            page.TrainMenuPage = scene.SelectTrain;
            page.BadgesPage = scene.Badges;
        }

        /// <summary>
        /// A row whose trains and wagon stand on y: the left engine's texture ends at its position
        /// (pivot bottom right), the right one's begins there (bottom left); the page sizes the
        /// textures and places the letter slots per engine.
        /// </summary>
        private static TrainLine Line(GameObject parent, string name, UIAtlas atlas, float y)
        {
            var line = SceneKit.Node(parent, name, 0f, y).AddComponent<TrainLine>();
            line.LeftTrain = MakeTrain(line.gameObject, "LeftTrain", atlas, -TrainStartX, UIWidget.Pivot.BottomRight);
            line.RightTrain = MakeTrain(line.gameObject, "RightTrain", atlas, TrainStartX, UIWidget.Pivot.BottomLeft);

            var texture = SceneKit.Texture(line.gameObject, "Wagon", null, 0f, 0f, 200, 150, 5);
            texture.pivot = UIWidget.Pivot.Bottom;
            line.Wagon = texture.gameObject.AddComponent<Wagon>();
            line.Wagon.WagonTexture = texture;
            line.Wagon.BoxCollider = SceneKit.Tappable(texture);
            line.Wagon.Letter = SceneKit.Sprite(texture.gameObject, "Letter", atlas, "a", 0f, 75f, 60, 80, 6);
            return line;
        }

        private static Train MakeTrain(GameObject parent, string name, UIAtlas atlas, float x, UIWidget.Pivot pivot)
        {
            var texture = SceneKit.Texture(parent, name, null, x, 0f, 260, 200, 2);
            texture.pivot = pivot;
            var train = texture.gameObject.AddComponent<Train>();
            train.StartXPosition = x;
            train.LetterContainer = SceneKit.Widget<UIWidget>(texture.gameObject, "LetterContainer", 0f, 0f, 72, 93, 3);
            train.Letter = SceneKit.Sprite(train.LetterContainer.gameObject, "Letter", atlas, "a", 0f, 0f, 60, 80, 4);
            return train;
        }
    }
}
