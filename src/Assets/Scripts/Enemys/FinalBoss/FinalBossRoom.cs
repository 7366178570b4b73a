/*
 * Registers this object's Room with the main camera's CameraController as the current room.
 */
using UnityEngine;

public class FinalBossRoom : MonoBehaviour {
    Room _room;
    void Awake() {
        _room = GetComponent<Room>();
        Camera.main.GetComponent<CameraController>().SetActualRoom(_room);
    }
}
