using System;
using System.IO;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Application;
using Host;
using Host.Scene;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The game as a player meets it: the host's scene on a fresh engine and a fresh prefs file,
    /// driven by the host's typed commands, with everything the game prints captured.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        private readonly TextWriter _console;
        private StringWriter _output = new StringWriter();

        public GameScene Scene { get; private set; }

        public string PrefsFile { get; private set; }

        /// <summary>
        /// Starts the game; prepare runs on the fresh prefs before the start (a setting from an
        /// earlier run, a test's purchase on the device stand-in).
        /// </summary>
        public TestGame(Action prepare = null)
        {
            _console = Console.Out;
            Console.SetOut(_output);
            PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
            PlayerPrefs.FilePath = PrefsFile;
            Device.DeviceNativePlugin.Reset();
            if (prepare != null)
            {
                prepare();
            }
            Start();
        }

        private void Start()
        {
            Scene = GameScene.Build();
            Scene.Start();
        }

        /// <summary>
        /// Quits and starts the game again on the same prefs file, as a player would.
        /// </summary>
        public void Restart()
        {
            PlayerPrefs.Save();
            PlayerPrefs.FilePath = PrefsFile;
            Start();
        }

        /// <summary>
        /// Runs host commands, one a line.
        /// </summary>
        public void Do(string commands)
        {
            foreach (var line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                Program.Execute(line.Split(' '));
            }
        }

        public string Output
        {
            get { return _output.ToString(); }
        }

        /// <summary>
        /// Forgets the output so far.
        /// </summary>
        public void ClearOutput()
        {
            _output = new StringWriter();
            Console.SetOut(_output);
        }

        public string CurrentPage
        {
            get
            {
                var navigation = ApplicationBase.NavigationController;
                return navigation.Pages[navigation.CurrentPageIndex].name;
            }
        }

        public GameObject Find(string path)
        {
            return Program.Find(path);
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            Assert.Empty(Engine.Exceptions);
            File.Delete(PrefsFile);
        }
    }
}
