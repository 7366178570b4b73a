/*
 * Pairs a map position with the direction the door faces.
 */
using UnityEngine;

public class Door
{

    public MapPos pos;
    public Direction doorDirection;
}
