// Stand-in for Unity's audio (AudioClip, AudioSource): silent; a source plays for its clip's length, or until Stop when it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length => 0f; // blank clip: no samples
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip _clip;
        [SerializeField] float _volume = 1f, _pitch = 1f;
        [SerializeField] bool _loop;
        bool _playing;
        float _start;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get => _pitch; set => _pitch = value; }
        public bool loop { get => _loop; set => _loop = value; }

        public void Play()
        {
            _playing = _clip != null;
            _start = Time.realtimeSinceStartup;
        }
        public void Stop() => _playing = false;

        // Playing in the frame Play ran, then while the clip lasts (always when looping).
        public bool isPlaying
        {
            get
            {
                if (!_playing || !_clip) return false;
                float t = Time.realtimeSinceStartup - _start;
                return _loop || t <= 0f || t < _clip.length;
            }
        }
    }
}
