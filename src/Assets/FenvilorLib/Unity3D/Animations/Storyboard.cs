using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Animations
{
    /// <summary>
    /// Runs its animations together in game time. Completed is raised from an update once every
    /// child has ended; Stop freezes the children where they are and raises nothing.
    /// </summary>
    public class Storyboard : MonoBehaviour
    {
        private readonly List<AnimationBase> _children = new List<AnimationBase>();
        private bool _isRunning;
        // Counts Begin and Stop calls, so an update notices when a handler restarted or stopped it.
        private int _runNumber;

        public List<AnimationBase> Children
        {
            get { return _children; }
        }

        public event EventHandler Completed;

        /// <summary>
        /// Starts every child from its beginning; on a running storyboard this restarts it.
        /// </summary>
        public void Begin()
        {
            foreach (var child in _children)
            {
                child.Reset();
            }
            _runNumber++;
            _isRunning = true;
        }

        public void Stop()
        {
            _runNumber++;
            _isRunning = false;
        }

        private void Update()
        {
            if (!_isRunning)
            {
                return;
            }

            var runNumber = _runNumber;
            // A copy, since Tick handlers may change Children.
            foreach (var child in _children.ToArray())
            {
                if (!child.IsFinished)
                {
                    child.Advance(Time.deltaTime);
                }
                if (runNumber != _runNumber || !_isRunning)
                {
                    return;
                }
            }

            if (_children.Exists(child => !child.IsFinished))
            {
                return;
            }

            _isRunning = false;
            var handler = Completed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A storyboard destroyed while running, even by one of its own Tick handlers, never
        /// completes.
        /// </summary>
        private void OnDestroy()
        {
            Stop();
        }
    }
}
