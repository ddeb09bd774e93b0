using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.Scripts;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// Small builders for the scene the engine would load: objects named after the fields that hold
    /// them, placed in UI-root units (screen pixels, origin at the screen centre).
    /// </summary>
    public static class SceneKit
    {
        /// <summary>
        /// An empty child at a local position.
        /// </summary>
        public static GameObject Node(GameObject parent, string name, float x, float y)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        /// <summary>
        /// A child carrying a widget of the given size and depth.
        /// </summary>
        public static T Widget<T>(GameObject parent, string name, float x, float y, int width, int height, int depth) where T : UIWidget
        {
            var widget = Node(parent, name, x, y).AddComponent<T>();
            widget.width = width;
            widget.height = height;
            widget.depth = depth;
            return widget;
        }

        public static UISprite Sprite(GameObject parent, string name, UIAtlas atlas, string spriteName, float x, float y, int width, int height, int depth)
        {
            var sprite = Widget<UISprite>(parent, name, x, y, width, height, depth);
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            return sprite;
        }

        /// <summary>
        /// A texture widget showing a file of the Resources folder (none when path is null).
        /// </summary>
        public static UITexture Texture(GameObject parent, string name, string path, float x, float y, int width, int height, int depth)
        {
            var texture = Widget<UITexture>(parent, name, x, y, width, height, depth);
            if (path != null)
            {
                texture.mainTexture = ResourcesWrapper.Load(path) as Texture;
            }
            return texture;
        }

        public static UILabel Label(GameObject parent, string name, string text, float x, float y, int width, int height, int depth)
        {
            var label = Widget<UILabel>(parent, name, x, y, width, height, depth);
            label.text = text;
            return label;
        }

        /// <summary>
        /// A box collider sized to the widget, so that touches reach its object.
        /// </summary>
        public static BoxCollider Tappable(UIWidget widget)
        {
            var box = widget.gameObject.AddComponent<BoxCollider>();
            widget.ResizeCollider();
            return box;
        }

        /// <summary>
        /// A tappable sprite.
        /// </summary>
        public static GameObject Button(GameObject parent, string name, UIAtlas atlas, string spriteName, float x, float y, int width, int height, int depth)
        {
            var sprite = Sprite(parent, name, atlas, spriteName, x, y, width, height, depth);
            Tappable(sprite);
            return sprite.gameObject;
        }

        /// <summary>
        /// The home button of a page: it goes back to the menu.
        /// </summary>
        public static GameObject HomeButton(GameScene scene, GameObject page)
        {
            var button = Button(page, "HomeButton", scene.UiAtlas, "button_home", -452f, 324f, 100, 100, 20);
            button.AddComponent<UIButtonNavigateTo>().TargetPanel = scene.Menu.gameObject;
            return button;
        }

        /// <summary>
        /// The hint that points a hand at a page's next button, carried by holder.
        /// </summary>
        public static NextButtonHint NextButtonHint(GameObject holder, GameObject nextButton)
        {
            var hint = holder.AddComponent<NextButtonHint>();
            hint.NextButton = nextButton;
            hint.HandTexturePath = "Images/hand";
            return hint;
        }

        /// <summary>
        /// An atlas (kept with the prefabs, out of the running scene) holding blank sprites of one
        /// size; AddSprites adds others.
        /// </summary>
        public static UIAtlas Atlas(GameScene scene, string name, int width, int height, params string[] spriteNames)
        {
            var atlas = Node(scene.Prefabs, name, 0f, 0f).AddComponent<UIAtlas>();
            AddSprites(atlas, width, height, spriteNames);
            return atlas;
        }

        public static void AddSprites(UIAtlas atlas, int width, int height, params string[] spriteNames)
        {
            foreach (var spriteName in spriteNames)
            {
                atlas.spriteList.Add(new UISpriteData { name = spriteName, width = width, height = height });
            }
        }

        /// <summary>
        /// A page object, hidden until the navigation shows it.
        /// </summary>
        public static T Page<T>(GameObject root, string name) where T : PageBase
        {
            var go = Node(root, name, 0f, 0f);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A prefab root: active itself, but kept under the inactive prefab holder so that it never
        /// runs; clones made of it run.
        /// </summary>
        public static GameObject Prefab(GameScene scene, string name)
        {
            return Node(scene.Prefabs, name, 0f, 0f);
        }
    }
}
