using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Popup;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages
{
    /// <summary>
    /// A screen of the game, shown and hidden by the NavigationController, which also reports each
    /// change through the OnNavigated methods.
    /// </summary>
    public class PageBase : MonoBehaviour
    {
        /// <summary>
        /// True from OnNavigatedTo until OnNavigatedFrom.
        /// </summary>
        public bool IsActiv { get; private set; }

        /// <summary>
        /// Set by the NavigationController when the page is shown; the next Update raises
        /// OnNavigatedToCompleted.
        /// </summary>
        internal bool NavigatedToCompletedPending { get; set; }

        protected NavigationController NavigationController
        {
            get { return ApplicationBase.NavigationController; }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        public virtual void OnNavigatedTo(object arg)
        {
            IsActiv = true;
        }

        /// <summary>
        /// Called on the first update after the page was shown.
        /// </summary>
        public virtual void OnNavigatedToCompleted()
        {
        }

        public virtual void OnNavigatedFrom()
        {
            IsActiv = false;
        }

        /// <summary>
        /// Opens a text popup over this page; GoBack closes it.
        /// </summary>
        protected TextPopUp CreatePopUp()
        {
            return OpenPopUp(ApplicationBase.Current.TextPopUpPrefab).GetComponent<TextPopUp>();
        }

        /// <summary>
        /// Opens an image popup over this page; GoBack closes it.
        /// </summary>
        public ImagePopUp CreateImagePopUp()
        {
            return OpenPopUp(ApplicationBase.Current.ImagePopUpPrefab).GetComponent<ImagePopUp>();
        }

        /// <summary>
        /// Clones the prefab beside the page, under the UI root, active, and registers it as the
        /// top popup.
        /// </summary>
        private GameObject OpenPopUp(GameObject prefab)
        {
            GameObject popUp = NGUITools.AddChild(transform.parent.gameObject, prefab);
            popUp.SetActive(true);
            NavigationController.AddPopUp(popUp);
            return popUp;
        }

        private void Update()
        {
            if (!NavigatedToCompletedPending)
            {
                return;
            }

            NavigatedToCompletedPending = false;
            OnNavigatedToCompleted();
        }
    }
}
