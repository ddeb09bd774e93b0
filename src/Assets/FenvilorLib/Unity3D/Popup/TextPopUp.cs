using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Popup
{
    /// <summary>
    /// A popup with a title, a message and an Ok and a Cancel button, opened by
    /// PageBase.CreatePopUp and closed by NavigationController.GoBack.
    /// The prefab holds on its root this component and a UIPanel, and these children, each set in
    /// the field of the same name: Title and Message (UILabel); OkButton and CancelButton (objects
    /// with an enabled BoxCollider, optionally a UIButtonSimple, which Awake adds when missing),
    /// each with a child UILabel set in OkButtonLabel and CancelButtonLabel.
    /// </summary>
    public class TextPopUp : MonoBehaviour
    {
        public UILabel Title;
        public UILabel Message;
        public GameObject OkButton;
        public GameObject CancelButton;
        public UILabel OkButtonLabel;
        public UILabel CancelButtonLabel;

        /// <summary>
        /// Drawing order of the popup's panel.
        /// </summary>
        public int Depth
        {
            set { GetComponent<UIPanel>().depth = value; }
        }

        private void Awake()
        {
            if (OkButton.GetComponent<UIButtonSimple>() == null)
            {
                OkButton.AddComponent<UIButtonSimple>();
            }

            if (CancelButton.GetComponent<UIButtonSimple>() == null)
            {
                CancelButton.AddComponent<UIButtonSimple>();
            }
        }

        /// <summary>
        /// 1 shows only Ok, 2 shows Ok and Cancel. With closeOnClick each button also closes the
        /// popup; without it the caller's handlers must close it.
        /// </summary>
        public void SetButtonsCount(int count, bool closeOnClick)
        {
            OkButton.SetActive(true);
            CancelButton.SetActive(count >= 2);

            if (closeOnClick)
            {
                OkButton.GetComponent<UIButtonSimple>().Click += (sender, args) => ApplicationBase.NavigationController.GoBack();
                CancelButton.GetComponent<UIButtonSimple>().Click += (sender, args) => ApplicationBase.NavigationController.GoBack();
            }
        }

        public void SetTitle(string title)
        {
            Title.text = title;
        }

        public void SetMessage(string message)
        {
            Message.text = message;
        }

        public void SetOkButtonLable(string text)
        {
            OkButtonLabel.text = text;
        }

        public void SetCancelButtonLable(string text)
        {
            CancelButtonLabel.text = text;
        }
    }
}
