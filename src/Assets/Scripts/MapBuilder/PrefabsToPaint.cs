/*
 * Asset holding painting prefabs grouped into arrays by category, plus one door prefab and one
 * minimap sprite prefab.
 */
using UnityEngine;

public class PrefabsToPaint : ScriptableObject
{
    public GameObject[] walls;
    public GameObject[] objects;
    public GameObject[] enemies;
    public GameObject[] miscellania;
    public GameObject[] miscellaniaBackground;
    public GameObject doorPrefab;
    public GameObject minimapSpritePrefab;
}
