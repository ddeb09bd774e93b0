using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages
{
    /// <summary>
    /// Opens the page on TargetPanel when tapped. The page is looked up at tap time, so the
    /// target may be set or changed after the component is added.
    /// </summary>
    public class UIButtonNavigateTo : MonoBehaviour
    {
        public GameObject TargetPanel { get; set; }

        private void OnClick()
        {
            ApplicationBase.NavigationController.NavitageTo(TargetPanel.GetComponent<PageBase>());
        }
    }
}
