// Stand-in for the Unity engine (UnityEngine.AudioSource): plays nothing, but keeps the time a
// clip plays and writes a line for each Play and Stop.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return _playing && (loop || (clip != null && Time.time - _startTime < clip.length)); }
        }

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
            Debug.Log("sound: play " + ClipName);
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Debug.Log("sound: stop " + ClipName);
            }
            _playing = false;
        }

        private string ClipName
        {
            get { return clip == null ? "(no clip)" : clip.name; }
        }
    }
}
