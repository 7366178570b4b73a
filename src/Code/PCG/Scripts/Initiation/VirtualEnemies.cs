using System.Collections.Generic;
using UnityEngine;

// Enemies of a room held as data only (pool id and position) until the factory spawns them
[System.Serializable]
public class VirtualEnemies
{
    public List<string> ids = new List<string>();
    public List<Vector3> positions = new List<Vector3>();
}
