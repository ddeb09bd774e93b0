// Stand-in for the Unity engine (UnityEngine.Screen): the screen size, set by the host.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1024;

        public static int height { get; set; } = 768;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
