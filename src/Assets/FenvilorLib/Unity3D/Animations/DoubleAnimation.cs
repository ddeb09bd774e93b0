namespace Assets.FenvilorLib.Unity3D.Animations
{
    /// <summary>
    /// Animates a number; Tick gets the current value as a boxed float.
    /// </summary>
    public class DoubleAnimation : AnimationBase
    {
        public float From { get; set; }

        public float To { get; set; }

        protected override object GetValue(float progress)
        {
            return From + (To - From) * progress;
        }
    }
}
