/*
 * For each door of the Room on this object, shows the wall when the door is inactive and the
 * trigger when it is active; does nothing unless a Room exists and wall and door counts match.
 */
using UnityEngine;

public class GeneralRoom : MonoBehaviour
{
    public GameObject[] doorTriggers;
    public GameObject[] doorWalls;

    public void ActivateWalls()
    {
        Room room = GetComponent<Room>();
        if (room != null && doorWalls.Length == room.doors.Length)
        {
            for (int i = 0; i < room.doors.Length; i++)
            {
                doorWalls[i].SetActive(!room.doors[i].active);
                doorTriggers[i].SetActive(room.doors[i].active);
            }
        }
    }
}
