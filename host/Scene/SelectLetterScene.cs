using System.Collections.Generic;
using Assets.Scripts.Pages;
using Assets.Scripts.Pages.SelectLetter;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// The SelectLetter page's objects: three garages with sliding doors behind a swivel platform,
    /// the train with its two wagons, the lamps and the whistle overlay. The game is laid out in
    /// 2048x1536 design units inside GameLayout, scaled by one half to the 1024x768 screen.
    /// </summary>
    public static class SelectLetterScene
    {
        /// <summary>
        /// The door is raised by its own height when open.
        /// </summary>
        private const int DoorSize = 300;

        public static void Fill(GameScene scene)
        {
            var page = scene.SelectLetter;
            GameObject go = page.gameObject;
            SceneKit.HomeButton(scene, go);

            var atlas = SceneKit.Atlas(scene, "SelectLetterAtlas", 700, 260, "swivel_1", "swivel_2", "swivel_3", "swivel_4", "swivel_5");
            SceneKit.AddSprites(atlas, 300, 300, "door", "wall", "whistle");
            SceneKit.AddSprites(atlas, 64, 64, "lamp_correct_off", "lamp_correct_on", "lamp_incorrect_off", "lamp_incorrect_on");
            SceneKit.AddSprites(atlas, 8, 8, "white");

            page.GameLayout = SceneKit.Texture(go, "GameLayout", null, 0f, 0f, 2048, 1536, 0);
            GameObject layout = page.GameLayout.gameObject;
            layout.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

            page.Platform = SceneKit.Sprite(layout, "Platform", atlas, "swivel_1", -8f, 60f, 700, 260, 1);
            page.LeftDoor = AddDoor(layout, atlas, "left", -640f, 470f);
            page.CenterDoor = AddDoor(layout, atlas, "center", 0f, 560f);
            page.RightDoor = AddDoor(layout, atlas, "right", 640f, 470f);
            page.CorrectLamp = AddLamp(layout, atlas, "CorrectLamp", "lamp_correct", 800f, 660f);
            page.IncorrectLamp = AddLamp(layout, atlas, "IncorrectLamp", "lamp_incorrect", 920f, 660f);

            page.Train = AddTrain(scene, layout);
            page.SimpleWagon = AddWagon(page.Train.gameObject, "SimpleWagon", "Images/select_letter/wagons/wagon-");
            page.WagonWithBox = AddWagon(page.Train.gameObject, "WagonWithBox", "Images/select_letter/wagons/wagon_box-");
            page.Box = AddJackbox(scene, page.WagonWithBox.gameObject);

            page.WhistleLayout = SceneKit.Node(go, "WhistleLayout", 0f, 0f);
            page.AchivementsBackground = SceneKit.Sprite(page.WhistleLayout, "AchivementsBackground", atlas, "white", 0f, 0f, 1024, 768, 50);
            page.AchivementsBackground.color = new Color(0f, 0f, 0f, 0f);
            page.Whistle = SceneKit.Sprite(page.WhistleLayout, "Whistle", atlas, "whistle", 0f, 0f, 300, 300, 51).gameObject;

            page.TrainMenuPage = scene.SelectTrain;
            page.BadgesPage = scene.Badges;
        }

        /// <summary>
        /// A garage: the big letter in the doorway, the tappable door (small letter and hint hand
        /// on it) and the wall panel above, which the door slides behind.
        /// </summary>
        private static Door AddDoor(GameObject layout, UIAtlas atlas, string doorName, float x, float y)
        {
            string name = char.ToUpper(doorName[0]) + doorName.Substring(1);
            var garage = SceneKit.Node(layout, name + "Garage", x, y);
            var wall = SceneKit.Node(garage, "WallLayout", 0f, DoorSize);
            SceneKit.Sprite(wall, "Wall", atlas, "wall", 0f, 0f, DoorSize + 40, DoorSize, 1);
            var bigLetter = SceneKit.Texture(garage, "BigLetter", null, 0f, 0f, 150, 150, 2);

            var doorSprite = SceneKit.Sprite(garage, name + "Door", atlas, "door", 0f, 0f, DoorSize, DoorSize, 3);
            SceneKit.Tappable(doorSprite);
            var door = doorSprite.gameObject.AddComponent<Door>();
            door.DoorName = doorName;
            door.MinYPosition = 0f;
            door.MaxYPosition = DoorSize;
            door.DefaultDepth = 1;
            door.WallLayout = wall.AddComponent<UIPanel>();
            door.WallLayout.depth = door.DefaultDepth;
            door.BigLetter = bigLetter;
            door.SmallLetter = SceneKit.Texture(door.gameObject, "SmallLetter", null, 0f, -100f, 60, 60, 4);
            door.HintHand = SceneKit.Texture(door.gameObject, "HintHand", "Images/hand", 60f, -120f, 100, 120, 5);
            return door;
        }

        private static Lamp AddLamp(GameObject layout, UIAtlas atlas, string name, string sprite, float x, float y)
        {
            var lamp = SceneKit.Sprite(layout, name, atlas, sprite + "_off", x, y, 96, 96, 2).gameObject.AddComponent<Lamp>();
            lamp.OffName = sprite + "_off";
            lamp.OnName = sprite + "_on";
            return lamp;
        }

        /// <summary>
        /// The train on the platform; one atlas per engine (sprites "1" to "5", one per platform
        /// position), and the stopping place in front of each garage.
        /// </summary>
        private static Train AddTrain(GameScene scene, GameObject layout)
        {
            var train = SceneKit.Widget<UISprite>(layout, "Train", -8f, 120f, 260, 200, 5).gameObject.AddComponent<Train>();
            train.TrainAtlasesPath = new List<string>();
            for (int number = 1; number <= 6; number++)
            {
                train.TrainAtlases.Add(SceneKit.Atlas(scene, "SelectLetterTrain" + number, 260, 200, "1", "2", "3", "4", "5"));
                train.TrainAtlasesPath.Add("Images/select_letter/trains/atlas-" + number);
            }
            train.GaragePositions = new List<Vector3> { new Vector3(-430f, 300f, 0f), new Vector3(-8f, 360f, 0f), new Vector3(414f, 300f, 0f) };
            return train;
        }

        /// <summary>
        /// A wagon coupled behind the train; its texture and offset follow the garage.
        /// </summary>
        private static Wagon AddWagon(GameObject train, string name, string prefix)
        {
            var wagon = SceneKit.Texture(train, name, null, 0f, 0f, 250, 180, 4).gameObject.AddComponent<Wagon>();
            wagon.Prefix = prefix;
            wagon.LeftSufix = "left";
            wagon.CenterSufix = "center";
            wagon.RightSufix = "right";
            return wagon;
        }

        /// <summary>
        /// The jack-in-the-box on its wagon, with two boxes (box1, box2), each an atlas of four
        /// frames per garage side.
        /// </summary>
        private static Jackbox AddJackbox(GameScene scene, GameObject wagon)
        {
            var box = SceneKit.Widget<UISprite>(wagon, "Box", 0f, 60f, 150, 180, 6).gameObject.AddComponent<Jackbox>();
            foreach (var prefix in new[] { "box1", "box2" })
            {
                var boxAtlas = SceneKit.Atlas(scene, prefix, 150, 180);
                foreach (var side in new[] { "left", "center", "right" })
                {
                    for (int frame = 1; frame <= 4; frame++)
                    {
                        SceneKit.AddSprites(boxAtlas, 150, 180, prefix + "_" + side + "_" + frame);
                    }
                }
                var parameters = box.gameObject.AddComponent<JackboxAnimationParameters>();
                parameters.Prefix = prefix;
                var data = new JackboxAnimationParameters.AtlasData(boxAtlas, "Images/select_letter/jackbox/" + prefix);
                parameters._atlases = new[] { data, data, data };
                box.AnimationsParameters.Add(parameters);
            }
            return box;
        }
    }
}
