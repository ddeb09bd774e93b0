using Assets.FenvilorLib.Unity3D.Input;

namespace Assets.FenvilorLib.Unity3D.Input
{
    /// <summary>
    /// Pointer phases, one per touch phase.
    /// </summary>
    public enum PointerActionEnum
    {
        Down, // == touch began
        Up, // == touch ended
        Move, // == touch moved
    }
}
