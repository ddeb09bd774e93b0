using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NativePlugins;

namespace Assets.FenvilorLib.Unity3D.FullVersionHelper
{
    /// <summary>
    /// Actions of the full-version popup's buttons. The device's billing answers a purchase
    /// through ApplicationBase's subscription status message.
    /// </summary>
    public class FullVersionHelperBase
    {
        public void Buy()
        {
            new NativePluginFactory().GetNativePlugin().BuyFullVersion();
            ApplicationBase.NavigationController.GoBack();
        }

        public void Cancel()
        {
            ApplicationBase.NavigationController.GoBack();
        }
    }
}
