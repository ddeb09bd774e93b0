using Device;

namespace Assets.FenvilorLib.Unity3D.NativePlugins
{
    /// <summary>
    /// Gives the platform's native plugin.
    /// </summary>
    public class NativePluginFactory
    {
        public INativePlugin GetNativePlugin()
        {
            return new DeviceNativePlugin();
        }
    }
}
