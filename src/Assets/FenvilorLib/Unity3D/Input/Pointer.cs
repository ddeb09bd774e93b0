using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Input
{
    /// <summary>
    /// One touch in a manipulation report.
    /// </summary>
    public class Pointer
    {
        /// <summary>
        /// Stays the same for a finger from Down to Up.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Screen pixels, origin at the bottom left.
        /// </summary>
        public Vector3 Position { get; set; }

        public PointerActionEnum Action { get; set; }
    }
}
