/*
 * Moves the player between rooms on entering a door's trigger. The parent Room supplies the target
 * through doors[doorPosition]. The switch updates the tracked current room, the camera, the
 * minimap, pooled objects and which room GameObject is active.
 */
using UnityEngine;

public class DoorTrigger : MonoBehaviour {

    public int doorPosition;

    private Room room;
    private SpriteRenderer renderer;

    /// <summary>
    /// The door sprite starts hidden, and ActiveSprite can show it later.
    /// </summary>
    private void Awake()
    {
        room = GetComponentInParent<Room>();
        renderer = GetComponent<SpriteRenderer>();
        renderer.enabled = false;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // When no parent Room was found, this entry only retries the lookup and is otherwise
        // ignored.
        if(room == null)
        {
            room = GetComponentInParent<Room>();
            return;
        }

        if(!collision.tag.Equals("Player")){
            return;
        }

        room = GetComponentInParent<Room>();
        // Skips inactive doors, and skips when the tracked current room already equals this door's
        // room.
        if (!room.doors[doorPosition].active || Singleton<RoomStatistics>.Instance.currentRoom == room)
        {
            return;
        }

        Room nextRoom = room.doors[doorPosition].room;
        Singleton<RoomStatistics>.Instance.currentRoom = nextRoom;

        Camera.main.GetComponent<CameraController>().SetActualRoom(nextRoom);

        // The first arrival in a room reveals its minimap sprite and counts one room explored;
        // setting visibleInMinimap keeps it from counting twice.
        if (nextRoom.minimapSprite != null  && !nextRoom.visibleInMinimap)
        {
            nextRoom.visibleInMinimap = true;
            nextRoom.minimapSprite.gameObject.SetActive(true);
            SemiSingleton<StatsManager>.Instance.AddRoomExplored();
        }

        // Pooled objects are deactivated before the old room is switched off.
        SemiSingleton<ObjectPoolManager>.Instance.DeactivateObjects();

        // Disabling this room also disables this trigger, because the trigger sits under the room.
        room.gameObject.SetActive(false);
        nextRoom.gameObject.SetActive(true);

        SemiSingleton<GamePlayManager>.Instance.actualRoom = nextRoom.name + " // " + nextRoom.transform.GetComponent<VariantsData>().GetVariantsString();
    }

    /// <summary>
    /// Shows the sprite only for an active door, and nothing here hides it again.
    /// </summary>
    public void ActiveSprite()
    {
        if (room.doors[doorPosition].active)
            renderer.enabled = true;
    }
}
