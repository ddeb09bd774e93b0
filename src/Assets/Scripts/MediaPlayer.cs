/*
 * Plays the app's sounds on top of MediaPlayerBase: a looping background track held apart from the
 * base name map, a random success voice, letter sounds with a US variant for z, and chains of
 * sounds. Two timestamps record when the last letter sound and the last chain should end.
 * IsLetterNowSound reads the first. SoundLetterAndPhonics uses the second to ignore calls while a
 * chain is still playing.
 */
using System;
using System.Linq;
using Assets.FenvilorLib.Unity3D.Media;
using Assets.FenvilorLib.Unity3D.NativePlugins;
using UnityEngine;

namespace Assets.Scripts
{
    public class MediaPlayer : MediaPlayerBase
    {
        const int MinCorrect = 1;
        const int MaxCorrect = 7;

        readonly System.Random _random;
        string _correctSoundName;
        AudioSource _backgroundSound;

        private DateTime _letterFinishedSoundTime;
        private bool _isUsa;
        private DateTime _soundLineFinishedAt;

        public MediaPlayer(GameObject gameObject, string sounds)
            : base(gameObject, sounds)
        {
            // Both end times start at now, so nothing counts as still playing after construction.
            _soundLineFinishedAt = DateTime.Now;
            _letterFinishedSoundTime = DateTime.Now;
            _random = new System.Random();
            // A success sound is chosen in advance; PlayCorrectSound plays it, then picks the next
            // one.
            _correctSoundName = GetRandomCorrectSoundName();
            _isUsa = new NativePluginFactory().GetNativePlugin().Country() == "US";

            _backgroundSound = LoadSound("voices/BackgroundMusic");
            _backgroundSound.loop = true;
            // After loading, the background track is dropped from the base name map, so it is
            // reached only through _backgroundSound.
            if (NameSoundMap.ContainsKey("voices/BackgroundMusic"))
            {
                NameSoundMap.Remove("voices/BackgroundMusic");
            }
        }

        public void StartBackgroundMusic()
        {
            if (_backgroundSound != null && _backgroundSound.isPlaying == false && Application.AppOptions.PlayBackgroundMusic)
            {
                _backgroundSound.Play();
            }
        }

        public void StopBackgroundMusic()
        {
            if (_backgroundSound != null && _backgroundSound.isPlaying)
            {
                _backgroundSound.Stop();
            }
        }

        public void PlayCorrectSound()
        {
            PlaySound(_correctSoundName, false);
            _correctSoundName = GetRandomCorrectSoundName();
        }

        private string GetRandomCorrectSoundName()
        {
            // Next(6) returns 0 to 5; adding 1 gives names voices/success1 to voices/success6.
            int correctSoundNumber = _random.Next(MaxCorrect - MinCorrect) + MinCorrect;
            return "voices/success" + correctSoundNumber;
        }

        public void PlayLoopedSound(string soundName, bool stopOther)
        {
            PlaySound(soundName, stopOther, true);
        }

        public void SoundLetter(char letter)
        {
            string letterSoundName = GetSoundForLetter(letter);
            var fullSoundName = "voices/letters/" + letterSoundName;
            PlaySound(fullSoundName);
            // Adds 200 ms past the clip; e.g. a 0.8 s clip keeps IsLetterNowSound true for 1.0 s.
            _letterFinishedSoundTime = DateTime.Now + GetSoundDuration(fullSoundName) + TimeSpan.FromMilliseconds(200);
        }

        public void SoundLetterAndPhonics(params string[] sounds)
        {
            // A call arriving before the previous chain's computed end is dropped, not queued.
            if (DateTime.Now < _soundLineFinishedAt)
            {
                return;
            }
            // Sums each clip's duration plus one OffsetTime per clip; e.g. two 1 s clips with a
            // 0.1 s offset give 2.2 s.
            var overallDuration = sounds.Aggregate(TimeSpan.Zero, (span, s) => span + GetSoundDuration(s) + OffsetTime);
            _soundLineFinishedAt = DateTime.Now + overallDuration;
            PlaySoundsLine(sounds);
        }

        public string GetSoundForLetter(char letter)
        {
            var letterSoundName = letter.ToString();
            // The lowercase comparison makes 'Z' map to z_US as well; any other letter is returned
            // unchanged, keeping its case.
            if ("z" == letterSoundName.ToLower() && _isUsa)
            {
                letterSoundName = "z_US";
            }

            return letterSoundName;
        }

        public bool IsLetterNowSound()
        {
            return DateTime.Now < _letterFinishedSoundTime;
        }
    }
}
