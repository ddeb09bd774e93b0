/*
 * Enumerates four easing modes: EaseIn, EaseOut, EaseInOut and EaseOutIn.
 */
namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    public enum EasingMode
    {
        EaseIn,
        EaseOut,
        EaseInOut,
        EaseOutIn,
    }
}
