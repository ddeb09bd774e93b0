// Stand-in for the analytics SDK: events are printed instead of sent.
using UnityEngine;

namespace Flurry
{
    /// <summary>
    /// Analytics entry point; logEvent prints "analytics: " and the event name.
    /// </summary>
    public class FlurryAgent
    {
        private static readonly FlurryAgent _instance = new FlurryAgent();

        public static FlurryAgent Instance
        {
            get { return _instance; }
        }

        public void logEvent(string eventName)
        {
            Debug.Log("analytics: " + eventName);
        }
    }
}
