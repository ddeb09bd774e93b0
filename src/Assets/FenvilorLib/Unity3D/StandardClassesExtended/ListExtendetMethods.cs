using System.Collections.Generic;

namespace Assets.FenvilorLib.Unity3D.StandardClassesExtended
{
    /// <summary>
    /// Extension methods for lists.
    /// </summary>
    public static class ListExtendetMethods
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// Puts the items in a random order, in place.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = _random.Next(i + 1);
                var item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
