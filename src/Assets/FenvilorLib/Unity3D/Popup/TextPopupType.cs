/*
 * Two layouts for a text popup: full screen or centered.
 */
namespace Assets.FenvilorLib.Unity3D.Popup
{
    public enum TextPopupType
    {
        FullScreenPopup,
        CenteredPopup
    }
}
