using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Media
{
    /// <summary>
    /// Plays the sounds under a Resources folder, one AudioSource on the host object per loaded
    /// name. Sound lines and deferred plays wait in game time on timers added to the host.
    /// </summary>
    public class MediaPlayerBase
    {
        private readonly GameObject _host;
        private readonly string _root;
        // Timers of the pending lines and deferred plays, so StopAllSounds can cancel them.
        private readonly List<DispatcherTimer> _timers = new List<DispatcherTimer>();

        /// <param name="host">Object that carries the AudioSources and the timers.</param>
        /// <param name="root">Resources folder of the sounds, e.g. "Sounds/".</param>
        public MediaPlayerBase(GameObject host, string root)
        {
            _host = host;
            _root = root;
            NameSoundMap = new Dictionary<string, AudioSource>();
            OffsetTime = TimeSpan.FromMilliseconds(100);
        }

        /// <summary>
        /// Loaded sounds by name; stopOther and StopAllSounds act only on these.
        /// </summary>
        protected IDictionary<string, AudioSource> NameSoundMap { get; private set; }

        /// <summary>
        /// Gap between the clips of a sound line.
        /// </summary>
        public TimeSpan OffsetTime { get; set; }

        /// <summary>
        /// The AudioSource of the sound, made on the first call. A missing file gives a source
        /// without a clip.
        /// </summary>
        public AudioSource LoadSound(string name)
        {
            AudioSource source;
            if (NameSoundMap.TryGetValue(name, out source))
            {
                return source;
            }
            source = _host.AddComponent<AudioSource>();
            source.clip = Resources.Load(_root + name) as AudioClip;
            NameSoundMap[name] = source;
            return source;
        }

        /// <summary>
        /// Plays the sound, loading it if needed. A sound that is already playing goes on unless
        /// startingFromBeginning is set; stopOther stops every other loaded sound.
        /// </summary>
        public void PlaySound(string name, bool stopOther = true, bool loop = false, bool startingFromBeginning = false)
        {
            var source = LoadSound(name);
            if (stopOther)
            {
                foreach (var other in NameSoundMap.Values)
                {
                    if (other != source && other.isPlaying)
                    {
                        other.Stop();
                    }
                }
            }
            source.loop = loop;
            if (source.isPlaying && !startingFromBeginning)
            {
                return;
            }
            source.Play();
        }

        public void StopSound(string name)
        {
            AudioSource source;
            if (NameSoundMap.TryGetValue(name, out source) && source.isPlaying)
            {
                source.Stop();
            }
        }

        /// <summary>
        /// Stops every loaded sound and cancels the pending sound lines and deferred plays.
        /// </summary>
        public void StopAllSounds()
        {
            foreach (var timer in _timers)
            {
                UnityEngine.Object.Destroy(timer);
            }
            _timers.Clear();
            foreach (var source in NameSoundMap.Values)
            {
                if (source.isPlaying)
                {
                    source.Stop();
                }
            }
        }

        /// <summary>
        /// Plays the sounds one after another, each after the previous clip plus OffsetTime.
        /// </summary>
        public void PlaySoundsLine(params string[] names)
        {
            PlaySoundsLine(TimeSpan.Zero, names);
        }

        /// <summary>
        /// Waits delay, then plays the sounds as a line.
        /// </summary>
        public void PlaySoundsLine(TimeSpan delay, params string[] names)
        {
            var timer = AddTimer(delay, true);
            var index = 0;
            EventHandler playNext = (sender, args) =>
            {
                if (index == names.Length)
                {
                    RemoveTimer(timer);
                    return;
                }
                PlaySound(names[index]);
                timer.Interval = GetSoundDuration(names[index]) + OffsetTime;
                index++;
            };
            timer.Tick += playNext;
            if (delay <= TimeSpan.Zero)
            {
                playNext(timer, EventArgs.Empty);
            }
        }

        public void DeferredSoundPlay(string name, int milliseconds)
        {
            DeferredSoundPlay(name, milliseconds, true);
        }

        /// <summary>
        /// Plays the sound after the given game time, as PlaySound(name, stopOther).
        /// </summary>
        public void DeferredSoundPlay(string name, int milliseconds, bool stopOther)
        {
            var timer = AddTimer(TimeSpan.FromMilliseconds(milliseconds), false);
            timer.Tick += (sender, args) =>
            {
                RemoveTimer(timer);
                PlaySound(name, stopOther);
            };
        }

        /// <summary>
        /// Length of the sound's clip; zero when the file is missing.
        /// </summary>
        public TimeSpan GetSoundDuration(string name)
        {
            var clip = LoadSound(name).clip;
            return clip == null ? TimeSpan.Zero : TimeSpan.FromSeconds(clip.length);
        }

        private DispatcherTimer AddTimer(TimeSpan interval, bool isLooped)
        {
            var timer = _host.AddComponent<DispatcherTimer>();
            timer.Interval = interval;
            timer.IsLooped = isLooped;
            timer.Begin();
            _timers.Add(timer);
            return timer;
        }

        private void RemoveTimer(DispatcherTimer timer)
        {
            _timers.Remove(timer);
            UnityEngine.Object.Destroy(timer);
        }
    }
}
