using System;

namespace Assets.FenvilorLib.Unity3D.Animations
{
    /// <summary>
    /// Common part of the storyboard animations: a linear run from From to To over Duration,
    /// started BeginTime after the storyboard begins, and back again when AutoReverse is set.
    /// Each update reports the current value through Tick; the last Tick carries the final value.
    /// </summary>
    public abstract class AnimationBase
    {
        // deltaTime is a float, so a sum of frames can fall a hair short of a round duration;
        // the tolerance lets the animation end in the frame that reaches it.
        private const double Tolerance = 0.00001;

        private double _elapsedSeconds;

        public TimeSpan Duration { get; set; }

        public TimeSpan BeginTime { get; set; }

        /// <summary>
        /// Plays back to From over another Duration before the animation ends.
        /// </summary>
        public bool AutoReverse { get; set; }

        public event Action<object> Tick;

        /// <summary>
        /// True once the final value has been reported.
        /// </summary>
        internal bool IsFinished { get; private set; }

        /// <summary>
        /// The value at the given share of the way from From to To (0 to 1).
        /// </summary>
        protected abstract object GetValue(float progress);

        internal void Reset()
        {
            _elapsedSeconds = 0;
            IsFinished = false;
        }

        /// <summary>
        /// Moves the animation on by the given seconds of game time and reports the value reached.
        /// Nothing is reported before BeginTime. A zero or negative Duration ends at the first
        /// update after BeginTime.
        /// </summary>
        internal void Advance(float deltaSeconds)
        {
            _elapsedSeconds += deltaSeconds;
            var time = _elapsedSeconds - BeginTime.TotalSeconds;
            if (time < 0)
            {
                return;
            }

            var duration = Duration.TotalSeconds;
            var total = AutoReverse ? 2 * duration : duration;
            float progress;
            if (duration <= 0 || time + Tolerance >= total)
            {
                IsFinished = true;
                progress = AutoReverse ? 0f : 1f;
            }
            else if (time <= duration)
            {
                progress = (float)(time / duration);
            }
            else
            {
                progress = (float)((total - time) / duration);
            }

            var handler = Tick;
            if (handler != null)
            {
                handler(GetValue(progress));
            }
        }
    }
}
