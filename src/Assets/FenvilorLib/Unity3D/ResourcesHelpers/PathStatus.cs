/*
 * Outcomes of checking a path: empty, correct, missing file, or outside Resources.
 */
namespace Assets.FenvilorLib.Unity3D.ResourcesHelpers
{
    public enum PathStatus
    {
        EmptyPath,
        CorrectPath,
        FileDoesNotExist,
        OutsideOfResources
    }
}
