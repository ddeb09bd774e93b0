/*
 * Two levels for a notification: optional or required.
 */
namespace Assets.FenvilorLib.Unity3D.Popup
{
    public enum NotifyStatus
    {
        Optional,
        Required
    }
}
