/*
 * Builds the buy-full-version popup on a page: an image popup with a fixed background texture, a
 * lockable buy button and a simple cancel button, with its panel depth set to 3.
 */
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Popup;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets.Scripts
{
    public class FullVersionHelper
    {
        public void ShowPopUp(PageBase page)
        {
            var newPopup = page.CreateImagePopUp();
            var backgroundTexture = ResourcesWrapper.Load("Images/background_buy_full_version", TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
            newPopup.Init(backgroundTexture, 2);

            var buyButton = newPopup.YesButton.AddComponent<UIButtonLockable>();
            buyButton.UseChildLock = true;
            buyButton.ShowBanner = true;
            // The handlers call the helper stored on Application, not this class, so Buy and
            // Cancel run on whichever instance Application.Awake installed.
            buyButton.Click += (o, eventArgs) => Application.FullVersionHelper.Buy();

            var cancelButton = newPopup.CancelButton.AddComponent<UIButtonSimple>();
            cancelButton.Click += (o, eventArgs) => Application.FullVersionHelper.Cancel();

            var popUpPanel = newPopup.gameObject.GetComponent<UIPanel>();
            popUpPanel.depth = 3;
        }
    }
}
