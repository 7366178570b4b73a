using System;
using UnityEngine;

// A struct: ObjectPoolManager fills a new array of them field by field
[Serializable]
public struct ObjectForPool
{
    public string name;
    public GameObject prefab;
    public int poolSize;
    public GameObject[] pool;
    public int cont;
}
