using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.MoreGames
{
    /// <summary>
    /// Holds list items as its children and lays them out in a column, top to bottom.
    /// </summary>
    public class UIItemsList : MonoBehaviour
    {
        /// <summary>
        /// Distance between the centres of neighbouring items.
        /// </summary>
        public float Spacing = 100;

        /// <summary>
        /// Places the children one under another, the first at the top, the column centred on
        /// this object.
        /// </summary>
        public void OnReposition()
        {
            var count = transform.childCount;
            var top = (count - 1) * Spacing / 2;
            for (var i = 0; i < count; i++)
            {
                transform.GetChild(i).localPosition = new Vector3(0, top - i * Spacing, 0);
            }
        }
    }
}
