using Assets.FenvilorLib.Unity3D.Layout;
using Assets.Scripts.Pages.SortBoxes;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// The SortBoxes page's objects: the game layout (design units, scaled to the screen) holding
    /// the train with its wagons and the car with its three sections, the next button with its
    /// hint, the whistle overlay, and the wagon and box prefabs.
    /// </summary>
    public static class SortBoxesScene
    {
        /// <summary>
        /// The design size the page lays the train and the car out in.
        /// </summary>
        private static readonly Vector2 DesignSize = new Vector2(2048, 1536);

        private const int WagonWidth = 480;

        public static void Fill(GameScene scene)
        {
            var page = scene.SortBoxes;
            GameObject go = page.gameObject;
            var atlas = SceneKit.Atlas(scene, "SortBoxesAtlas", 8, 8, "white");
            SceneKit.AddSprites(atlas, WagonWidth, 300, "wagon");
            SceneKit.AddSprites(atlas, 330, 260, "wagon_door");
            SceneKit.AddSprites(atlas, 200, 170, "box");
            SceneKit.AddSprites(atlas, 1100, 125, "car");
            for (char letter = 'a'; letter <= 'z'; letter++)
            {
                SceneKit.AddSprites(atlas, 120, 120, "door-" + letter);
                SceneKit.AddSprites(atlas, 180, 120, "image-upper-" + letter, "image-lower-" + letter);
            }

            // The page reads the layout's scale as its ScaleCoeff (drag deltas are divided by it).
            page.GameLayout = SceneKit.Node(go, "GameLayout", 0f, 0f);
            page.GameLayout.transform.localScale = Vector3.one * Stretch.FindScaleCoefficientUniformToFill(Stretch.ScreenSize, DesignSize);
            page.Train = FillTrain(scene, atlas, page.GameLayout);
            page.Car = FillCar(scene, atlas, page.GameLayout);

            page.HomeButton = SceneKit.HomeButton(scene, go);
            // The page adds the next button's click handler to the hint's own object.
            var next = SceneKit.Button(go, "NextButtonHint", scene.UiAtlas, "button_next", 452f, -324f, 100, 100, 100);
            page.NextButtonHint = SceneKit.NextButtonHint(next, next);

            page.AchivementsLayout = SceneKit.Node(go, "AchivementsLayout", 0f, 0f);
            page.AchivementsBackground = SceneKit.Sprite(page.AchivementsLayout, "AchivementsBackground", atlas, "white", 0f, 0f, 1024, 768, 110);
            page.Whistle = SceneKit.Texture(page.AchivementsLayout, "Whistle", null, 0f, 0f, 300, 300, 111).gameObject;
            page.Whistle.SetActive(false);

            page.TrainMenuPage = scene.SelectTrain;
            page.AchievementsPage = scene.Badges;
        }

        /// <summary>
        /// The train: the engine, and the container the wagons are put in leftwards of it. The
        /// container is offset by half a wagon, so the wagon the train brings ends up centred.
        /// </summary>
        private static Train FillTrain(GameScene scene, UIAtlas atlas, GameObject layout)
        {
            var train = SceneKit.Node(layout, "Train", 0f, -150f).AddComponent<Train>();
            train.WagonsContainer = SceneKit.Node(train.gameObject, "WagonsContainer", -WagonWidth / 2f, 0f);
            train.View = SceneKit.Texture(train.gameObject, "View", null, 560f, 0f, 450, 330, 10);
            train.View.pivot = UIWidget.Pivot.BottomLeft;
            train.WagonPrefub = WagonPrefab(scene, atlas);
            return train;
        }

        /// <summary>
        /// A wagon, laid out from its lower-left corner: the drop zone for the two boxes is the
        /// root's collider; the door covers it when closed (right edge at DoorClosePositionX) and
        /// clears it when open (right edge at DoorOpenPositionX).
        /// </summary>
        private static GameObject WagonPrefab(GameScene scene, UIAtlas atlas)
        {
            var prefab = SceneKit.Prefab(scene, "Wagon");
            var view = prefab.AddComponent<UISprite>();
            view.atlas = atlas;
            view.spriteName = "wagon";
            view.width = WagonWidth;
            view.height = 300;
            view.pivot = UIWidget.Pivot.BottomLeft;
            var wagon = prefab.AddComponent<Wagon>();
            wagon.View = view;
            wagon.PlaceForBoxes = prefab.AddComponent<BoxCollider>();
            wagon.PlaceForBoxes.center = new Vector3(240f, 170f, 0f);
            wagon.PlaceForBoxes.size = new Vector3(260f, 260f, 0f);

            wagon.DoorView = SceneKit.Sprite(prefab, "DoorView", atlas, "wagon_door", wagon.DoorClosePositionX, 40f, 330, 260, 1);
            wagon.DoorView.pivot = UIWidget.Pivot.BottomRight;
            wagon.DoorBoxCollider = SceneKit.Tappable(wagon.DoorView);
            wagon.DoorLabel = SceneKit.Sprite(wagon.DoorView.gameObject, "DoorLabel", atlas, "door-a", -165f, 130f, 120, 120, 2);
            wagon.HintHand = SceneKit.Texture(prefab, "HintHand", null, 330f, 60f, 100, 120, 3);
            return prefab;
        }

        /// <summary>
        /// The car: its art on the root, the three sections the boxes ride in. It drives in from
        /// off the left edge.
        /// </summary>
        private static Car FillCar(GameScene scene, UIAtlas atlas, GameObject layout)
        {
            var view = SceneKit.Sprite(layout, "Car", atlas, "car", 0f, -560f, 1100, 125, 40);
            view.pivot = UIWidget.Pivot.Bottom;
            var car = view.gameObject.AddComponent<Car>();
            car.StartX = -1700f;
            car.LeftSection = SceneKit.Node(car.gameObject, "LeftSection", -350f, 0f);
            car.CenterSection = SceneKit.Node(car.gameObject, "CenterSection", 0f, 0f);
            car.RightSection = SceneKit.Node(car.gameObject, "RightSection", 350f, 0f);
            car.BoxPrefub = BoxPrefab(scene, atlas);
            return car;
        }

        /// <summary>
        /// A box: the collider on the root (sized to the background), the letter image over the
        /// background, and the hint hand.
        /// </summary>
        private static GameObject BoxPrefab(GameScene scene, UIAtlas atlas)
        {
            var prefab = SceneKit.Prefab(scene, "Box");
            var box = prefab.AddComponent<Box>();
            box.BoxCollider = prefab.AddComponent<BoxCollider>();
            box.BoxCollider.size = new Vector3(200f, 170f, 0f);
            box.Background = SceneKit.Sprite(prefab, "Background", atlas, "box", 0f, 0f, 200, 170, 51);
            box.Answer = SceneKit.Sprite(prefab, "Answer", atlas, "image-upper-a", 0f, 0f, 180, 120, 52);
            box.HintHand = SceneKit.Texture(prefab, "HintHand", null, 60f, -60f, 100, 120, 53);
            return box.gameObject;
        }
    }
}
