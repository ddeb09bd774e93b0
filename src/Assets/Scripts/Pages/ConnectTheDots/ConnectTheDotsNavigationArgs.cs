/*
 * Carries one flag, set at construction, telling the Connect the Dots page whether to play its
 * intro.
 */
using UnityEngine;

namespace Assets.Scripts.Pages.ConnectTheDots
{
    public class ConnectTheDotsNavigationArgs
    {
        public ConnectTheDotsNavigationArgs(bool needPlayIntro)
        {
            NeedPlayIntro = needPlayIntro;
        }
        public bool NeedPlayIntro { get; private set; }
    }
}
