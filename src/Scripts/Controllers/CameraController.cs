/*
 * Moves the camera to follow the player inside a rectangle of allowed camera positions and adds a
 * random shake offset on top. SetActualRoom stores the room and then builds that rectangle. It
 * uses fixed values for boss levels and the room's size and position otherwise. When an edges
 * object is assigned, the bounds methods also lay out the border sprites and cover rectangles
 * around the room. Shake, Update and StopShaking share the shake fields: Shake starts a shake and
 * Update advances it until it ends.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [Header("Game designer variables")]
    [Tooltip("Limites del nivel (coger posicion de la camara minima y maxima)")]
    public Vector3 minCameraPos;
    [Tooltip("Limites del nivel (coger posicion de la camara minima y maxima)")]
    public Vector3 maxCameraPos;

    [Header("Programer variables")]
    public Transform player;
    /// <summary>
    /// Room whose width, height and position drive the bounds and edge layout; it must be set
    /// before SetLevelBounds or SetEdgeSprites run.
    /// </summary>
    [SerializeField] private Room _actualRoom;

    /// <summary>
    /// Shake state: amplitude, duration, running flag, current random offset and time since the
    /// last accepted Shake call.
    /// </summary>
    private float _shakeAmout;
    private float _shakeTime;
    private bool _isShaking;
    private Vector3 _shakeVector;
    private float _elapsedTime;

    #region Propierties

    /// <summary>
    /// When false, Update returns early and the camera stays where it is.
    /// </summary>
    public bool isActive;
    // Bordes cuando bajan
    public GameObject edges;
    public GameObject edgeBottom;
    public GameObject edgeRight;
    public GameObject edgeLeft;
    public GameObject edgeTop;

    // Rectangulos que cubren zonas cuando bajan bordes
    public GameObject rectBottom;
    public GameObject rectTop;
    public GameObject rectLeft;
    public GameObject rectRight;

    [Range(0.0f, 0.5f)]
    public float margenEdges;
    /// <summary>
    /// Subtracted only from the lower Y bound, so the camera can sit this much lower than the room
    /// fit alone allows.
    /// </summary>
    public float spaceForControls = 1.5f;
    /// <summary>
    /// When false the camera keeps its own x and y but is still clamped to the bounds.
    /// </summary>
    public bool isFollowing { get; set; }
    #endregion
    private void Start()
    {
        isActive = true;
        isFollowing = true;
        _isShaking = false;
        _shakeVector = new Vector3(0.0f, 0.0f, 0.0f);
        _elapsedTime = 0.0f;
    }

    /// <summary>
    /// Se encarga de seguir a el jugador barriendo los limites la cama
    /// </summary>
    private void Update()
    {
        // Returning here also freezes the shake timer, so a shake does not run out while the game
        // is in another state.
        if (Singleton<GameManager>.Instance.GetState() != State.Game || !isActive)
            return;

        if (_isShaking)
        {
            _elapsedTime += Time.deltaTime;

            if (_elapsedTime < _shakeTime)
                _shakeVector = Random.insideUnitSphere * _shakeAmout;
            else
                StopShaking();
        }

        float xPos = transform.position.x;
        float yPos = transform.position.y;

        if (isFollowing)
        {
            xPos = player.position.x;
            yPos = player.position.y;
        }

        // Example: with minCameraPos.x 0 and maxCameraPos.x 10, a player at x 12 puts the camera
        // at x 10.
        xPos = Mathf.Clamp(xPos, minCameraPos.x, maxCameraPos.x);
        yPos = Mathf.Clamp(yPos, minCameraPos.y, maxCameraPos.y);



        // The offset is added after clamping, so a shake can push the camera slightly past the
        // bounds.
        if (_isShaking)
            transform.position = new Vector3(xPos, yPos, transform.position.z) + _shakeVector;
        else
            transform.position = new Vector3(xPos, yPos, transform.position.z);
    }

    //Set the limits of the camera - cleft and cright corners of the camera which is equal to width and height of sprite * scaling fators
    public void SetLevelBounds()
    {
        float pixelRelation = 12;

        if (SaveManager.Instance.saveData.HasPlayTutorial)
        {

        }

        // Limits
        float max_width = _actualRoom.width * pixelRelation;
        float max_height = _actualRoom.height * pixelRelation;

        // Camera limits
        float ortoSize = gameObject.GetComponent<Camera>().orthographicSize;
        // Half the visible width: orthographic size (half height) times the aspect ratio; the
        // float cast keeps the division from being done in integers.
        float sizeCameraWidth = ortoSize * ((float)Screen.width / Screen.height);

        float minX;
        float maxX;

        //If room is a horizontal small room we want to be in the center of it
        if (max_width < sizeCameraWidth * 2)
        {
            minX = _actualRoom.transform.position.x;
            maxX = _actualRoom.transform.position.x;
        }    
        else
        {
            minX = _actualRoom.transform.position.x - max_width / 2 + sizeCameraWidth;
            maxX = _actualRoom.transform.position.x + max_width / 2 - sizeCameraWidth;
        }
        
        float minY;
        float maxY;

        //If room is a vertical small room we want to be in the center of it
        if (max_height < ortoSize*2)
        {
            minY = _actualRoom.transform.position.y - spaceForControls;
            maxY = _actualRoom.transform.position.y;
        }
        else
        {
            minY = (_actualRoom.transform.position.y - max_height / 2 + ortoSize) - spaceForControls;
            maxY = (_actualRoom.transform.position.y + max_height / 2 - ortoSize);
        }


        // Only x and y matter; Update keeps the camera's own z.
        minCameraPos = new Vector3(minX, minY);
        maxCameraPos = new Vector3(maxX, maxY);

        if(edges != null)
            SetEdgeSprites();
    }
    
    /// <summary>
    /// Fixed bounds that ignore the room size: X cannot move and Y spans the 8 units between the
    /// two values.
    /// </summary>
    private void SetBossLevelBounds()
    {
        minCameraPos = new Vector3(132.5f, 180);
        maxCameraPos = new Vector3(132.5f, 188);

        if (edges != null)
            SetEdgeSprites();
    }

    /// <summary>
    /// Se encarga de situar los sprites de los bordes acorde a las dimensiones de la sala
    /// </summary>
    public void SetEdgeSprites()
    {
        float pixelRelation = 12;

        // Limits
        float max_width = _actualRoom.width * pixelRelation;
        float max_height = _actualRoom.height * pixelRelation;

        // Half limits
        float max_half_width = max_width / 2.0f;
        float max_half_height = max_height / 2.0f;


        // Camera limits
        float ortoSize = gameObject.GetComponent<Camera>().orthographicSize;
        float sizeCameraWidth = ortoSize * ((float)Screen.width / Screen.height);

        float spaceRectangles = 4;

        // Set position in the center of the stage
        edges.transform.position = _actualRoom.transform.position;

        // Set position properly
        edgeBottom.transform.localPosition = new Vector3(edgeBottom.transform.localPosition.x, -max_half_height + margenEdges, edgeBottom.transform.localPosition.z);
        // Local positions are relative to the edges parent, which was just moved onto the room
        // centre.
        edgeRight.transform.localPosition = new Vector3(max_half_width - margenEdges , edgeRight.transform.localPosition.y, edgeRight.transform.localPosition.z);
        edgeLeft.transform.localPosition = new Vector3(-max_half_width + margenEdges, edgeLeft.transform.localPosition.y, edgeLeft.transform.localPosition.z);
        edgeTop.transform.localPosition = new Vector3(edgeTop.transform.localPosition.x, max_half_height - margenEdges, edgeTop.transform.localPosition.z);

        // Set width of the edges
        edgeBottom.GetComponent<SpriteRenderer>().size = new Vector2(max_width + margenEdges/2.0f, 1);
        edgeTop.GetComponent<SpriteRenderer>().size = new Vector2(max_width + margenEdges / 2.0f, 1);
        edgeLeft.GetComponent<SpriteRenderer>().size = new Vector2(max_height + margenEdges / 2.0f, 1);
        edgeRight.GetComponent<SpriteRenderer>().size = new Vector2(max_height + margenEdges / 2.0f, 1);


        // Set scale of the rectangles
        float extraSpace = 0.0f;
        // A room narrower than the full view gets thicker rectangles (7) lengthened by 14, as
        // opposed to thickness 4 and no extra length.
        if (max_width < sizeCameraWidth * 2.0f)//camara + 2
        {
            spaceRectangles = 7.0f;
            extraSpace = spaceRectangles * 2.0f;
        }

        rectBottom.transform.localScale = new Vector3(max_width + margenEdges / 2.0f + extraSpace, spaceRectangles, 1);
        rectTop.transform.localScale = new Vector3(max_width + margenEdges / 2.0f + extraSpace, spaceRectangles, 1);
        rectLeft.transform.localScale = new Vector3(spaceRectangles, max_height + margenEdges / 2.0f + extraSpace, 1);
        rectRight.transform.localScale = new Vector3(spaceRectangles, max_height + margenEdges / 2.0f + extraSpace, 1);


        // Set position of the rectangles
        float spaceBetweenEdgeAndRect = (spaceRectangles + 1.0f) * 0.5f;

        // Each rectangle centre is (thickness + 1) / 2 beyond its edge: with thickness 4 that is
        // 2.5, so it covers 0.5 to 4.5 outward.
        rectBottom.transform.localPosition = edgeBottom.transform.localPosition - new Vector3(0, spaceBetweenEdgeAndRect, 0);
        rectTop.transform.localPosition = edgeTop.transform.localPosition + new Vector3(0, spaceBetweenEdgeAndRect, 0);
        rectLeft.transform.localPosition = edgeLeft.transform.localPosition - new Vector3(spaceBetweenEdgeAndRect, 0, 0);
        rectRight.transform.localPosition = edgeRight.transform.localPosition + new Vector3(spaceBetweenEdgeAndRect, 0, 0);
    }

    /// <summary>
    /// The room is stored first because every bounds and edge method reads _actualRoom.
    /// </summary>
    public void SetActualRoom(Room room)
    {
        _actualRoom = room;

        if (SemiSingleton<GamePlayManager>.Instance.GetIsBossLvl())
            SetBossLevelBounds();
        else
            SetLevelBounds();
    }

    /// <summary>
    /// A shake replaces a running one only if its amplitude is at least as large; weaker calls are
    /// dropped even if longer. Example: during a 0.1 shake a 0.07 call is ignored. An accepted call
    /// restarts the elapsed time.
    /// </summary>
    public void Shake(float amout, float time)
    {
        if (_isShaking)
        {
            if (amout >= _shakeAmout)
            {
                _isShaking = true;
                _elapsedTime = 0.0f;
                _shakeAmout = amout;
                _shakeTime = time;
            }
        } else
        {
            _isShaking = true;
            _elapsedTime = 0.0f;
            _shakeAmout = amout;
            _shakeTime = time;
        }
    }

    /// <summary>
    /// Clearing the flag makes Update stop adding the offset.
    /// </summary>
    public void StopShaking()
    {
        _isShaking = false;
        _shakeTime = 0.0f;
        _shakeAmout = 0.0f;
    }
}
