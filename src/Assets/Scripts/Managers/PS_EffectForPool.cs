using System;
using UnityEngine;

// Particle systems of one kind; cont is the next one to play
[Serializable]
public class PS_EffectForPool
{
    public GameObject prefab;
    public int poolSize;
    public ParticleSystem[] pool;
    public int cont;
}
