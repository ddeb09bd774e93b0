/*
 * Two screen edges a progress bar can sit at: top or bottom.
 */
namespace Assets.FenvilorLib.Unity3D.ProgressTools
{
    public enum ProgressBarLayout
    {
        TopOfScreen,
        BottomOfScreen
    }
}
