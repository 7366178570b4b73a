/*
 * Keeps a fixed ring of AudioSource objects for each sound, so the same effect can overlap without
 * creating sources while playing. LoadPool fills every ring. PlayAudio, StopAudio and
 * IsAudioPlaying find a ring by the integer value of an EnumAudios, so the pools array must follow
 * that enum's order.
 */
using UnityEngine;

public class AudioPoolManager : Singleton<AudioPoolManager>
{
    [SerializeField] private AudioForPool[] pools;

    public bool autoload;

    private bool _isPoolLoaded;

    public float minPitch = 0.85f;
    public float maxPitch = 1.3f;
    
    void Awake()
    {
        base.Awake();
        _isPoolLoaded = false;
        if (autoload)
            LoadPool();
    }

    public void LoadPool()
    {
        _isPoolLoaded = true;

        for (int p = 0; p < pools.Length; p++)
        {
            pools[p].pool = new AudioSource[pools[p].poolSize];
            for (int i = 0; i < pools[p].poolSize; i++)
            {
                GameObject sourceObject = Instantiate(pools[p].prefab, transform);
                pools[p].pool[i] = sourceObject.GetComponent<AudioSource>();
            }
        }
    }

    /// <summary>
    /// Uses the source at the ring cursor, then advances the cursor and wraps it: with poolSize 3
    /// it goes 0, 1, 2, 0. A source that is still playing is not restarted, but the cursor moves on
    /// anyway. -1 means no random pitch.
    /// </summary>
    public void PlayAudio(EnumAudios audio)
    {
        int p = (int)audio;
        float actRandomPitch = -1;

        if (pools[p].randomPitch)
        {
            actRandomPitch = Random.Range(minPitch, maxPitch);
        }

        if (actRandomPitch != -1)
        {
            pools[p].pool[pools[p].cont].pitch = actRandomPitch;
        }

        if (!pools[p].pool[pools[p].cont].isPlaying)
        {
            pools[p].pool[pools[p].cont].Play();
        }
        pools[p].cont++;
        if (pools[p].cont >= pools[p].poolSize)
        {
            pools[p].cont = 0;
        }
    }

    public void StopAudio(EnumAudios audio)
    {
        int p = (int) audio;
        // Steps back from the cursor to the most recently used source, wrapping from 0 to poolSize
        // - 1.
        int target = pools[p].cont;

        if (target > 0)
        {
            target--;
        }
        else
        {
            target = pools[p].poolSize - 1;
        }

        if (pools[p].pool[target].isPlaying)
        {
            pools[p].pool[target].Stop();
        }
    }

    public bool IsAudioPlaying(EnumAudios audio)
    {
        int p = (int) audio;
        // The same previous-slot rule in one expression: cont 0 with poolSize 4 gives (0 + 4 - 1)
        // % 4 = 3.
        var target = (pools[p].cont + pools[p].poolSize - 1) % pools[p].poolSize;

        return pools[p].pool[target].isPlaying;
    }

    public bool GetIsPoolLoaded()
    {
        return _isPoolLoaded;
    }
}
