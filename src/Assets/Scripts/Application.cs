/*
 * Creates the app-wide services when the component wakes: a media player reading from Sounds/ and
 * a single options provider that is also given to notifications and the base class.
 */
using Assets.FenvilorLib.Unity3D.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.Popup;
using UnityEngine;

namespace Assets.Scripts
{
    public class Application : Assets.FenvilorLib.Unity3D.Application.ApplicationBase
    {
        public new static OptionsProvider AppOptions;
         
        public static MediaPlayer MediaPlayer;

        protected override void Awake()
        {
            Current = this;
            MediaPlayer = new MediaPlayer(gameObject, "Sounds/");
            AppOptions = new OptionsProvider();
            NotificationBase.Options = AppOptions;
            Options = AppOptions;
            FullVersionHelper = new FullVersionHelperBase();
            // Runs after every static service above is assigned, so base startup code can already
            // read them.
            base.Awake();
        }
    }
}
