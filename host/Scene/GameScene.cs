using Assets.Scripts.Pages;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// The scene the engine would load: the UI root with its camera, the Application object and
    /// every page with the fields its code reads, plus the prefabs and atlases. Engine scenes are
    /// not written, so the host builds it in code.
    /// </summary>
    public class GameScene
    {
        public GameObject Root;
        public GameObject Prefabs;
        public GameObject Camera;
        public Assets.Scripts.Application Application;
        public UIAtlas UiAtlas;

        public MenuPage Menu;
        public SelectGamePage SelectGame;
        public SelectTrainPage SelectTrain;
        public MoreGamesPage MoreGames;
        public BadgesPage Badges;
        public ConnectTheDotsPage ConnectTheDots;
        public TraceLettersPage TraceLetters;
        public SelectLetterPage SelectLetter;
        public SortBoxesPage SortBoxes;
        public ConnectWagonsPage ConnectWagons;

        /// <summary>
        /// Builds the scene on a fresh engine; Start wakes the Application, which opens the menu.
        /// </summary>
        public static GameScene Build()
        {
            Engine.Reset();
            var scene = new GameScene();
            scene.Root = new GameObject("UIRoot");
            scene.Prefabs = new GameObject("Prefabs");
            scene.Prefabs.SetActive(false);
            scene.Camera = SceneKit.Node(scene.Root, "Camera", 0f, 0f);
            scene.Camera.AddComponent<Camera>();
            scene.Camera.AddComponent<UICamera>();
            scene.UiAtlas = SceneKit.Atlas(scene, "UiAtlas", 100, 100, "button_home", "button_next", "button_back");

            GameObject root = scene.Root;
            scene.Menu = SceneKit.Page<MenuPage>(root, "MenuPage");
            scene.SelectGame = SceneKit.Page<SelectGamePage>(root, "SelectGamePage");
            scene.SelectTrain = SceneKit.Page<SelectTrainPage>(root, "SelectTrainPage");
            scene.MoreGames = SceneKit.Page<MoreGamesPage>(root, "MoreGamesPage");
            scene.Badges = SceneKit.Page<BadgesPage>(root, "BadgesPage");
            scene.ConnectTheDots = SceneKit.Page<ConnectTheDotsPage>(root, "ConnectTheDotsPage");
            scene.TraceLetters = SceneKit.Page<TraceLettersPage>(root, "TraceLettersPage");
            scene.SelectLetter = SceneKit.Page<SelectLetterPage>(root, "SelectLetterPage");
            scene.SortBoxes = SceneKit.Page<SortBoxesPage>(root, "SortBoxesPage");
            scene.ConnectWagons = SceneKit.Page<ConnectWagonsPage>(root, "ConnectWagonsPage");

            MenuScenes.Fill(scene);
            BadgesScene.Fill(scene);
            ConnectTheDotsScene.Fill(scene);
            TraceLettersScene.Fill(scene);
            SelectLetterScene.Fill(scene);
            SortBoxesScene.Fill(scene);
            ConnectWagonsScene.Fill(scene);

            var app = SceneKit.Node(root, "Application", 0f, 0f);
            app.SetActive(false);
            scene.Application = app.AddComponent<Assets.Scripts.Application>();
            scene.Application.StartPage = scene.Menu;
            scene.Application.ShowExternalLinks = true;
            scene.Application.MoreGamesPrefab = MenuScenes.MoreGamesPrefab(scene);
            scene.Application.TextPopUpPrefab = MenuScenes.TextPopUpPrefab(scene);
            scene.Application.ImagePopUpPrefab = MenuScenes.ImagePopUpPrefab(scene);
            return scene;
        }

        /// <summary>
        /// Wakes the Application: it sets up the media player and settings and opens the menu.
        /// </summary>
        public void Start()
        {
            Application.gameObject.SetActive(true);
            Engine.Step();
        }
    }
}
