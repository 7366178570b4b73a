using System;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MovementTests : EngineTest
{
    // The main camera's view lies in the room (centred on one narrower than the view), but for the strip under it that the touch controls cover
    static void AssertCameraIn(Room room)
    {
        Vector3 camera = Camera.main.transform.position, centre = room.transform.position;
        // room.width * 6 is half the room's width, at 12 units per cell. In a room narrower than
        // the view, halfWidth shrinks to that half, and the x range closes to the centre ± 0.01.
        float halfHeight = Camera.main.orthographicSize, halfWidth = Mathf.Min(halfHeight * Screen.width / Screen.height, room.width * 6);
        Assert.InRange(camera.x, centre.x - room.width * 6 + halfWidth - 0.01f, centre.x + room.width * 6 - halfWidth + 0.01f);
        // The lower bound allows 1.5 extra units for the strip under the view that the touch
        // controls cover.
        Assert.InRange(camera.y, centre.y - room.height * 6 + halfHeight - 1.51f, centre.y + room.height * 6 - halfHeight + 0.01f);
    }

    [Fact]
    public void WalkingThroughADoorEntersTheLinkedRoomAndRevealsItOnTheMinimap()
    {
        Transform hero = StartRun(2).transform;
        Room start = MapGenerator.Instance.transform.GetChild(0).GetComponent<Room>();
        RoomDoor door = Array.Find(start.doors, d => d.active);
        // With seed 2 the first room's only open door is on the left, which is why the hero holds
        // A.
        Assert.Equal(Direction.Left, door.doorDirection);
        Room next = door.room;
        // The first room is counted as explored from the start.
        Assert.Equal(1, StatsManager.Instance.GetLevelStats().roomsExplored);
        Assert.False(next.minimapSprite.gameObject.activeSelf);

        Hold(KeyCode.A, 8, () => next.gameObject.activeSelf);
        Assert.False(start.gameObject.activeSelf);
        Assert.StartsWith(next.name, GamePlayManager.Instance.actualRoom);
        Assert.Equal(2, StatsManager.Instance.GetLevelStats().roomsExplored);
        Assert.True(next.minimapSprite.gameObject.activeSelf);
        // The rooms beyond the new one stay hidden on the minimap until they are entered.
        Assert.False(Array.Find(next.doors, d => d.active && d.room != start).room.minimapSprite.gameObject.activeSelf);
        Engine.Run(0.2f);
        AssertCameraIn(next);
        Vector3 minimap = MiniMapManager.Instance.mainCamera.transform.position;
        Assert.True(Mathf.Abs(minimap.x - hero.position.x) < 0.5f && Mathf.Abs(minimap.y - hero.position.y) < 0.5f, minimap + " " + hero.position);

        // and back through the door it came in by: the first room again, already explored
        Hold(KeyCode.D, 3, () => start.gameObject.activeSelf);
        Assert.False(next.gameObject.activeSelf);
        // Going back into an explored room does not count it again.
        Assert.Equal(2, StatsManager.Instance.GetLevelStats().roomsExplored);
    }

    /// <summary>
    /// This counts OnEnable calls. A bounce back up would disable the room below and enable it
    /// again, pushing the count past 1.
    /// </summary>
    class EnableCount : MonoBehaviour
    {
        public int count;
        void OnEnable() => count++;
    }

    [Fact]
    public void DroppingThroughAFloorDoorDoesNotBounceBackFromTheDoorUnderneath()
    {
        // the first room's floor door and the ceiling door of the room under it overlap the falling hero together
        Transform hero = StartRun(8).transform;
        Room start = MapGenerator.Instance.transform.GetChild(0).GetComponent<Room>();
        int slot = Array.FindIndex(start.doors, d => d.active);
        Assert.Equal(Direction.Bottom, start.doors[slot].doorDirection);
        Room below = start.doors[slot].room;
        var enabled = below.gameObject.AddComponent<EnableCount>();
        // The left edge is the centre minus width * 6. Bottom slots are indexed from width, and
        // each is 12 wide, with +6 for its centre. For width 2 and slot 3 this gives centre - 12 +
        // 12 + 6 = centre + 6.
        float doorX = start.transform.position.x - start.width * 6 + 12 * (slot - start.width) + 6;
        Hold(KeyCode.D, 2, () => hero.position.x > doorX - 0.1f);
        Hold(KeyCode.S, 0.5f);
        Engine.Run(1);
        Assert.True(below.gameObject.activeSelf);
        Assert.Equal(1, enabled.count);
        Assert.Equal(2, StatsManager.Instance.GetLevelStats().roomsExplored);
    }

    [Fact]
    public void SpeedComesFromTheStatLevelTheCameraStaysInTheRoomAndDownDropsThroughPlatforms()
    {
        // ten of the 25 levels of MovementSpeed: 5 + 10 * (8 - 5) / 25 units a second
        Transform hero = StartRun(6, save =>
        {
            save.statsPermanents.level = 11;
            SetLevel(save, StatType.MovementSpeed, 10);
        }).transform;
        Room room = MapGenerator.Instance.transform.GetChild(0).GetComponent<Room>();
        float x = hero.position.x;
        Hold(KeyCode.D, 1);
        // The 0.25 below allows for the start of the walk; only 0.05 above is allowed.
        Assert.InRange(hero.position.x - x, 6.2f - 0.25f, 6.2f + 0.05f);

        // at the right wall, and high in a jump, the camera stops at the room's edges
        Hold(KeyCode.D, 4);
        float top = 0;
        Engine.SetKey(KeyCode.Space, true);
        for (int frame = 0; frame < 20; frame++, Engine.Frame())
        {
            top = Mathf.Max(top, hero.position.y);
            AssertCameraIn(room);
        }
        Engine.SetKey(KeyCode.Space, false);
        // The hero stands right of and above the camera's centre, which shows the camera stopped
        // at the room's edges rather than following.
        Assert.True(hero.position.x > Camera.main.transform.position.x + 1 && top > Camera.main.transform.position.y + 2);
        Engine.Run(1.5f);

        // a jump from the floor lands on the platform over it; down drops through it to the floor
        float floor = hero.position.y, platformX = room.transform.position.x + 6;
        Hold(KeyCode.A, 2, () => hero.position.x < platformX);
        Hold(KeyCode.Space, 0.1f);
        Engine.Run(1.5f);
        // The platform stands 4 units over the floor.
        Assert.Equal(floor + 4, hero.position.y, 0.1);
        Hold(KeyCode.S, 1);
        Assert.Equal(floor, hero.position.y, 0.1);
    }
}
