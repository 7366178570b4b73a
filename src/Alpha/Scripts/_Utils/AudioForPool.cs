using System;
using UnityEngine;

// The sources of one sound; cont is the next one to play
[Serializable]
public class AudioForPool
{
    public GameObject prefab;
    public int poolSize;
    public bool randomPitch;
    public AudioSource[] pool;
    public int cont;
}
