/*
 * Serializable integer grid coordinate; both axes default to zero.
 */
using UnityEngine;

[System.Serializable]
public struct MapPos
{
    public int x, y;

    public MapPos(int nX = 0, int nY = 0)
    {
        x = nX;
        y = nY;
    }
}
