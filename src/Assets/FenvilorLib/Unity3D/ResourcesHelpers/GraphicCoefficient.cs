namespace Assets.FenvilorLib.Unity3D.ResourcesHelpers
{
    /// <summary>
    /// Art pixels per layout unit: texture sizes are divided by it to get widget sizes.
    /// </summary>
    public static class GraphicCoefficient
    {
        /// <summary>
        /// The art is made at layout size, so one art pixel is one layout unit.
        /// </summary>
        public static float GetCoefficient()
        {
            return 1f;
        }
    }
}
