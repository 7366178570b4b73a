using UnityEngine;

public class GeneralRoom : MonoBehaviour
{
    public GameObject[] doorTriggers;
    public GameObject[] doorWalls;

    public void ActivateWalls()
    {
        Room r = GetComponent<Room>();
        if (r != null && doorWalls.Length == r.doors.Length)
        {
            for (int i = 0; i < r.doors.Length; i++)
            {
                doorWalls[i].SetActive(!r.doors[i].active);
                doorTriggers[i].SetActive(r.doors[i].active);
            }
        }
    }
}
