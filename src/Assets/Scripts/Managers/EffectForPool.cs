using System;
using TMPro;
using UnityEngine;

// Pop-up texts of one kind; cont is the next one to show
[Serializable]
public class EffectForPool
{
    public GameObject prefab;
    public int poolSize;
    public TextMeshPro[] pool;
    public int cont;
}
