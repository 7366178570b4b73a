using UnityEngine;

// A dungeon room, width x height map cells.
// Its door slots follow MapGenerator's act[]: [0,w) Top and [w,2w) Bottom from left to right,
// [2w,2w+h) Left and [2w+h,2w+2h) Right from bottom to top.
public class Room : MonoBehaviour
{
    public int width = 1;
    public int height = 1;
    public RoomDoor[] doors;

    [HideInInspector]
    public SpriteRenderer minimapSprite;
    [HideInInspector]
    public bool visibleInMinimap;

    /// <summary>
    /// act needs at least doors.Length entries, in the slot order above; entries past doors.Length
    /// are ignored.
    /// </summary>
    public void SetDoors(bool[] act)
    {
        for (int i = 0; i < doors.Length; i++)
        {
            doors[i].active = act[i];
        }

        // a room laid out as a GeneralRoom (the first room too) closes the wall of each slot left without a door
        GeneralRoom general = GetComponent<GeneralRoom>();
        if (general != null)
            general.ActivateWalls();
    }
}
