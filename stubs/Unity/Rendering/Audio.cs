// Stands in for Unity's audio (AudioSource, AudioClip, AudioListener, UnityEngine.Audio.AudioMixer); nothing sounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; 0 = a blank clip of unknown length (a data file may give one).
        [SerializeField] private float length = 0;

        internal float Length => length;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        private bool _isPlaying;
        private float _time;

        public bool isPlaying => _isPlaying;

        public void Play()
        {
            _isPlaying = true;
            _time = 0;
        }

        public void Stop()
        {
            _isPlaying = false;
            _time = 0;
        }

        public void Pause()
        {
            _isPlaying = false;
        }

        private void Update()
        {
            if (!_isPlaying || clip == null || clip.Length <= 0)
                return;
            _time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (_time >= clip.Length)
                Stop();
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool GetFloat(string name, out float value)
        {
            _values.TryGetValue(name, out value);
            return true;
        }

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }
    }
}
