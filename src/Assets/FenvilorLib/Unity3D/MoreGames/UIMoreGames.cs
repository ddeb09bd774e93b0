using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.MoreGames
{
    /// <summary>
    /// List of the maker's other apps. A tapped item runs the app when the device has it,
    /// else opens its store page.
    /// </summary>
    public class UIMoreGames : MonoBehaviour
    {
        private const int ItemWidth = 400;
        private const int ItemHeight = 80;

        /// <summary>
        /// Store ids of the apps to list, in order.
        /// </summary>
        public List<string> AppIds = new List<string>();

        /// <summary>
        /// Holds the items; made by Init.
        /// </summary>
        public UIItemsList ItemsList { get; private set; }

        /// <summary>
        /// Builds one item per app id, named after it; with hideInstalled the apps the device
        /// reports installed are left out.
        /// </summary>
        public void Init(bool hideInstalled)
        {
            var plugin = new NativePluginFactory().GetNativePlugin();

            var listObject = new GameObject("ItemsList");
            listObject.transform.parent = transform;
            ItemsList = listObject.AddComponent<UIItemsList>();

            foreach (var appId in AppIds)
            {
                if (hideInstalled && plugin.IsAppInstalled(appId))
                {
                    continue;
                }
                var id = appId;
                var label = NGUITools.AddChild<UILabel>(listObject);
                label.gameObject.name = id;
                label.text = id;
                label.width = ItemWidth;
                label.height = ItemHeight;
                var itemCollider = label.gameObject.AddComponent<BoxCollider>();
                itemCollider.size = new Vector3(ItemWidth, ItemHeight, 0);
                UIEventListener.Get(label.gameObject).onClick += go => OpenApp(id);
            }

            ItemsList.OnReposition();
        }

        private static void OpenApp(string appId)
        {
            var plugin = new NativePluginFactory().GetNativePlugin();
            if (plugin.IsAppInstalled(appId))
            {
                plugin.RunOtherApp(appId);
            }
            else
            {
                plugin.ShowOtherApp(appId);
            }
        }
    }
}
