using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using Assets.Scripts.Pages.Badges;
using UnityEngine;

namespace Host.Scene
{
    /// <summary>
    /// The Badges page's objects: two boards on a layout the slider handle drags to the right (board
    /// 1 waits off screen on the left), four pockets for new badges, the reset and next buttons, and
    /// the badge prefab.
    /// </summary>
    public static class BadgesScene
    {
        /// <summary>
        /// Width of the sliding layout; the page lets it slide right by 90% of it, which brings
        /// board 1 to where board 0 stands.
        /// </summary>
        private const int SliderWidth = 1000;

        public static void Fill(GameScene scene)
        {
            var page = scene.Badges;
            GameObject go = page.gameObject;
            SceneKit.HomeButton(scene, go);

            var atlas = SceneKit.Atlas(scene, "BadgesAtlas", 180, 180);
            for (int i = 1; i <= 30; i++)
            {
                SceneKit.AddSprites(atlas, 180, 180, i.ToString());
            }
            SceneKit.AddSprites(atlas, 100, 100, "board", "pocket", "slider_handle", "button_reset");

            page.BackgroundImage = SceneKit.Texture(go, "BackgroundImage", null, 0f, 0f, 1024, 768, 0);
            page.HintTexture = ResourcesWrapper.Load("Images/hand") as Texture;

            page.SliderLayout = SceneKit.Widget<UIWidget>(go, "SliderLayout", 0f, 0f, SliderWidth, 768, 1);
            page.SliderLayout.gameObject.AddComponent<UIAnchor>();
            GameObject slider = page.SliderLayout.gameObject;
            page.Boards = new List<UIWidget>
            {
                SceneKit.Sprite(slider, "Board0", atlas, "board", 0f, 60f, 800, 440, 2),
                SceneKit.Sprite(slider, "Board1", atlas, "board", -SliderWidth * 0.9f, 60f, 800, 440, 2)
            };
            // The handle rides on the layout: bottom left with board 0 shown, bottom right with board 1.
            var handle = SceneKit.Sprite(slider, "SliderHandle", atlas, "slider_handle", -430f, -345f, 80, 50, 3);
            page.SliderHandle = SceneKit.Tappable(handle);

            page.PocketPositions = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                page.PocketPositions.Add(SceneKit.Sprite(go, "Pocket" + i, atlas, "pocket", -330f + i * 220f, -250f, 120, 100, 4).gameObject);
            }

            var reset = SceneKit.Button(go, "ButtonReset", atlas, "button_reset", 452f, 324f, 100, 100, 20);
            page.ButtonReset = reset.AddComponent<UIButtonLockable>();
            page.ButtonReset.UseChildLock = false;

            // Next returns to the page the badges were opened from (the activity, or the game picker).
            var next = SceneKit.Button(go, "NextButtonHint", scene.UiAtlas, "button_next", 452f, -200f, 100, 100, 20);
            page.NextButtonHint = SceneKit.NextButtonHint(next, next);
            UIEventListener.Get(next).onClick += button => ApplicationBase.NavigationController.GoBack();

            page.BadgePrefub = BadgePrefab(scene, atlas);
        }

        /// <summary>
        /// A badge: its sprite (sized by the code to the sprite data) with a collider that follows the
        /// sprite's size.
        /// </summary>
        private static GameObject BadgePrefab(GameScene scene, UIAtlas atlas)
        {
            var prefab = SceneKit.Prefab(scene, "Badge");
            var image = prefab.AddComponent<UISprite>();
            image.atlas = atlas;
            image.spriteName = "1";
            SceneKit.Tappable(image);
            image.autoResizeBoxCollider = true;
            prefab.AddComponent<Badge>().BadgeImage = image;
            return prefab;
        }
    }
}
