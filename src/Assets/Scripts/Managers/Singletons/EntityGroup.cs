using System;
using System.Collections.Generic;
using UnityEngine;

// Entities that can be spawned; each ID names its pool in ObjectPoolManager
[Serializable]
public class EntityGroup
{
    public List<EntityObject> entityObjects;
}

[Serializable]
public class EntityObject
{
    public string ID;
    public GameObject prefab;
}
