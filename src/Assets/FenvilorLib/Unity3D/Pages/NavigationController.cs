using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages
{
    /// <summary>
    /// Page history and the popups open over the current page. Only the current page is active;
    /// going back first closes the top popup.
    /// </summary>
    public class NavigationController
    {
        private readonly List<GameObject> _popUps = new List<GameObject>();

        public NavigationController()
        {
            Pages = new List<PageBase>();
            CurrentPageIndex = -1;
        }

        /// <summary>
        /// The history; entries after CurrentPageIndex are dropped by the next NavitageTo.
        /// </summary>
        public List<PageBase> Pages { get; private set; }

        /// <summary>
        /// Index in Pages of the page shown; -1 before the first navigation.
        /// </summary>
        public int CurrentPageIndex { get; set; }

        public void NavitageTo(PageBase page)
        {
            NavitageTo(page, null);
        }

        /// <summary>
        /// Closes the popups, replaces the history after the current entry with the target and
        /// shows it with the given argument.
        /// </summary>
        public void NavitageTo(PageBase page, object arg)
        {
            while (_popUps.Count > 0)
            {
                CloseTopPopUp();
            }

            PageBase oldPage = CurrentPageIndex >= 0 ? Pages[CurrentPageIndex] : null;
            Pages.RemoveRange(CurrentPageIndex + 1, Pages.Count - CurrentPageIndex - 1);
            Pages.Add(page);
            CurrentPageIndex = Pages.Count - 1;
            ChangePage(oldPage, page, arg);
        }

        /// <summary>
        /// Closes the top popup if one is open; otherwise returns to the previous history entry.
        /// On the first entry it does nothing.
        /// </summary>
        public void GoBack()
        {
            if (_popUps.Count > 0)
            {
                CloseTopPopUp();
                return;
            }

            if (CurrentPageIndex <= 0)
            {
                return;
            }

            PageBase oldPage = Pages[CurrentPageIndex];
            CurrentPageIndex--;
            ChangePage(oldPage, Pages[CurrentPageIndex], null);
        }

        /// <summary>
        /// Registers a popup opened over the current page as the top one.
        /// </summary>
        public void AddPopUp(GameObject popUp)
        {
            _popUps.Add(popUp);
        }

        private void CloseTopPopUp()
        {
            GameObject popUp = _popUps[_popUps.Count - 1];
            _popUps.RemoveAt(_popUps.Count - 1);
            Object.Destroy(popUp);
        }

        /// <summary>
        /// The target is activated before OnNavigatedTo, so its objects made in Awake exist there;
        /// OnNavigatedToCompleted follows on its next update.
        /// </summary>
        private static void ChangePage(PageBase oldPage, PageBase newPage, object arg)
        {
            if (oldPage != null)
            {
                oldPage.NavigatedToCompletedPending = false;
                oldPage.OnNavigatedFrom();
                oldPage.gameObject.SetActive(false);
            }

            Debug.Log("page: " + newPage.name);
            newPage.gameObject.SetActive(true);
            newPage.NavigatedToCompletedPending = true;
            newPage.OnNavigatedTo(arg);
        }
    }
}
