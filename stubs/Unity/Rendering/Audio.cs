// Stands in for Unity's audio (AudioSource, AudioClip, AudioListener, UnityEngine.Audio.AudioMixer); nothing sounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        private bool _isPlaying;

        public bool isPlaying => _isPlaying;

        public void Play()
        {
            // isPlaying stays true until stopped, where Unity clears it when the clip ends.
            _isPlaying = true;
        }

        public void Stop()
        {
            _isPlaying = false;
        }

        public void Pause()
        {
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
