using System;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Timer
{
    /// <summary>
    /// Raises Tick after Interval of game time, once or, with IsLooped, again after every
    /// Interval until Stop. Begin on a running timer starts the count again.
    /// </summary>
    public class DispatcherTimer : MonoBehaviour
    {
        // deltaTime is a float, so a sum of frames can fall a hair short of a round interval;
        // the tolerance lets the tick come in the frame that reaches the interval.
        private const double Tolerance = 0.00001;

        private double _elapsedSeconds;
        private bool _isRunning;

        /// <summary>
        /// The wait before each Tick; a change made inside Tick applies to the next wait.
        /// </summary>
        public TimeSpan Interval { get; set; }

        public bool IsLooped { get; set; }

        public event EventHandler Tick;

        public void Begin()
        {
            _elapsedSeconds = 0;
            _isRunning = true;
        }

        public void Stop()
        {
            _isRunning = false;
        }

        private void Update()
        {
            if (!_isRunning)
            {
                return;
            }

            _elapsedSeconds += Time.deltaTime;
            if (_elapsedSeconds + Tolerance < Interval.TotalSeconds)
            {
                return;
            }

            // The next wait is set up before Tick, so the handler may Begin, Stop or destroy
            // the timer.
            _elapsedSeconds = 0;
            _isRunning = IsLooped;
            var handler = Tick;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
