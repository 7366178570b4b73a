/*
 * Moves the minimap camera in one of two modes. In small-map mode it snaps to the player's x and y
 * every third frame. In big-map mode it runs every frame and pans by the first touch's drag,
 * clamped to bounds the map generator supplies through SetLevelBounds. The starting z is kept, so
 * only x and y ever change.
 */
using UnityEngine;

public class MiniMapCameraController : MonoBehaviour
{
	[Header("Game designer variables")]
	public Vector2 minCameraPos;
	public Vector2 maxCameraPos;
	
	[Header("Programer variables")]
	private Transform _player;
	private float _z;
	public bool isFollowing;
	public float movementSpeed;
	
	private MiniMapManager _mapManager;
	private Vector2 _deltaPos;
	
	private void Start()
	{
		_player = PlayerManager.Instance.transform;
		_z = transform.position.z;
		isFollowing = true;
        _mapManager = MiniMapManager.Instance;

        // The bounds setter is handed to the generator as a callback, so the generator can pass in
        // the level's extents.
        MapGenerator.Instance.minimapFunction = SetLevelBounds;
	}

	private void Update()
	{
		if (Singleton<GameManager>.Instance.GetState() != State.Game)
			return;

        // Following the player every third frame saves work, but panning must react on every frame
        // to feel responsive.
        if(Time.frameCount % 3 == 0 || _mapManager.IsShowingBigMinimap())
        {
            float x = 0;
            float y = 0;
            if (_mapManager.IsShowingBigMinimap()) {
                x = transform.position.x;
                y = transform.position.y;
                if(Input.touchCount > 0)
                {
                    _deltaPos = Input.GetTouch(0).deltaPosition;
                    // Subtracting the drag moves the map with the finger: a drag of +10 px in x
                    // with movementSpeed 0.5 moves the camera 5 units left.
                    x -= _deltaPos.x * movementSpeed;
                    y -= _deltaPos.y * movementSpeed;

                    // Clamping only runs on touch frames, so a camera already outside the bounds
                    // stays there until it is dragged.
                    x = Mathf.Clamp(x, minCameraPos.x, maxCameraPos.x);
                    y = Mathf.Clamp(y, minCameraPos.y, maxCameraPos.y);
                }
            } else {
                x = _player.position.x;
                y = _player.position.y;
            }
            transform.position = new Vector3(x, y, _z);
        }
    }

    public void SetLevelBounds(Vector2 min, Vector2 max)
    {
        minCameraPos = min;
        maxCameraPos = max;
    }
}
