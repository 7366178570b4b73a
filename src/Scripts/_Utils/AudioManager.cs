/*
 * Loads the music clips named in nameClips from Resources/Music and plays them through this
 * object's AudioSource. It also turns the music and effects channels on or off through two
 * AudioMixer parameters. PlaySong only sets flags, and Update carries out the stop and play on the
 * next frame. Loading runs as a coroutine whose progress GetCurrentProgress reports as a value
 * from 0 to 100.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : Singleton<AudioManager>
{
    public string[] nameClips;
    public AudioMixer mixer;
    /// <summary>
    /// Names of the exposed mixer parameters. The code writes 0 to them for full level and -80 for
    /// silence, in decibels.
    /// </summary>
    [HideInInspector] public string paramMusic = "MusicVolume";
    [HideInInspector] public string paramSound = "SFXVolume";

    protected float ParameterMusic
    {
        get
        {
            float volume;
            mixer.GetFloat(paramMusic, out volume);
            return volume;
        }
        set
        {
            mixer.SetFloat(paramMusic, value);
        }
    }

    protected float ParameterSound
    {
        get
        {
            float volume;
            mixer.GetFloat(paramSound, out volume);
            return volume;
        }
        set
        {
            mixer.SetFloat(paramSound, value);
        }
    }

    private int _numMusicClips;
    private float percAct;
    private AudioClip[] _musicClips;
    private AudioSource _listenerMusic;
    private bool stopMusic;
    private bool playMusic;

    void Start()
    {
        if (nameClips != null)
        {
            _numMusicClips = nameClips.Length;
        }

        // With no clip names, neither the AudioSource nor the clip array is set up.
        if (_numMusicClips > 0)
        {
            _listenerMusic = this.gameObject.GetComponent<AudioSource>();
            _musicClips = new AudioClip[_numMusicClips];
        }

        StartLoadingAudio();

    }
    
    //Update is called once per frame
    void Update()
    {

        // Carries out the flags set by PlaySong, stop first and then play, within the same frame.
        if (stopMusic)
        {
            _listenerMusic.Stop();
            stopMusic = false;
        }

        if (playMusic)
        {
            _listenerMusic.Play();
            playMusic = false;
        }
    }

    public void StartLoadingAudio()
    {
        StartCoroutine(LoadMusic());
    }

    public IEnumerator LoadMusic()
    {
        // Each loaded clip adds an equal share of 100, so with 4 clips the progress reads 25, 50,
        // 75 and then 100. With zero clips the loop is skipped and progress goes straight to 100.
        float percSong = 100.0f / (_numMusicClips);

        for (int i = 0; i < _numMusicClips; i++)
        {
            _musicClips[i] = Resources.Load<AudioClip>("Music/" + nameClips[i]);
            percAct += percSong;
            yield return percAct;
        }
        // Sets the final value to exactly 100 so that float rounding of the shares cannot leave it
        // just below.
        percAct = 100;
        yield return percAct;
    }

    public float GetCurrentProgress()
    {
        return percAct;
    }

    public void PlaySong(int value)
    {
        if (value < _numMusicClips)
        {
            stopMusic = true;
            _listenerMusic.clip = _musicClips[value];
            playMusic = true;
            _listenerMusic.volume = 1;
        }
    }

    public void PauseSong()
    {
        if (_listenerMusic.isPlaying)
        {
            _listenerMusic.Pause();
        }
    }

    void EndPauseSong()
    {
        if (_listenerMusic.isPlaying)
        {
            _listenerMusic.Pause();
        }
    }

    public void ResumeSong(bool withFade = true)
    {
        if (!_listenerMusic.isPlaying)
        {
            _listenerMusic.volume = 1f;
            EndResumeSong();
        }
    }

    void EndResumeSong()
    {
        if (!_listenerMusic.isPlaying)
        {
            _listenerMusic.Play();
        }
    }

    public void StopSong(bool withFade = true)
    {
        _listenerMusic.volume = 0;
        EndStopSong();
    }

    private void EndStopSong()
    {
        if (_listenerMusic.isPlaying)
        {
            _listenerMusic.Stop();
        }
    }

    public void MusicChange(bool value, bool withFade = true)
    {
        // Sets the mixer level first, then stops the song when music is turned off or resumes it
        // when music is turned on.
        ParameterMusic = value ? 0 : -80;
        if (!value)
        {
            StopSong(withFade);
        }
        else
        {
            ResumeSong(withFade);
        }
    }

    public void SoundChange(bool value)
    {
        ParameterSound = value ? 0 : -80;
    }

    public void MuteAllSoundsAndMusic(bool mute)
    {
        // Only channels the player has enabled in the save data are changed, so unmuting never
        // brings back a channel the player turned off.
        if (Singleton<SaveManager>.Instance.saveData.MusicOn)
        {
            ParameterMusic = mute ? -80 : 0;
        }
          
        if (Singleton<SaveManager>.Instance.saveData.SoundOn)
        {
            ParameterSound = mute ? -80 : 0;
        }
    }
}
