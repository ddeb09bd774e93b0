using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.StandardClassesExtended
{
    /// <summary>
    /// Extension methods for GameObject.
    /// </summary>
    public static class GameObjectExtendetMethods
    {
        /// <summary>
        /// Destroys every child of the object (at the end of the frame, as Destroy does).
        /// </summary>
        public static void RemoveAllChild(this GameObject gameObject)
        {
            var transform = gameObject.transform;
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
