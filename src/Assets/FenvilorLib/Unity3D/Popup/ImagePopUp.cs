using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Popup
{
    /// <summary>
    /// A popup made of a background image and a Yes and a Cancel button, opened by
    /// PageBase.CreateImagePopUp and closed by NavigationController.GoBack. Callers add the button
    /// behaviours they need.
    /// The prefab holds on its root this component and a UIPanel, and these children, each set in
    /// the field of the same name: Background (UITexture); YesButton and CancelButton (objects with
    /// an enabled BoxCollider).
    /// </summary>
    public class ImagePopUp : MonoBehaviour
    {
        public UITexture Background;
        public GameObject YesButton;
        public GameObject CancelButton;

        /// <summary>
        /// Shows the background and the Yes button, and with 2 buttons the Cancel button too.
        /// </summary>
        public void Init(Texture background, int buttonsCount)
        {
            Background.mainTexture = background;
            YesButton.SetActive(true);
            CancelButton.SetActive(buttonsCount >= 2);
        }
    }
}
