/*
 * Turns touches on a movement pad into a Direction, either by splitting the pad horizontally or,
 * when usePolygonColliders is set, by testing against left, right and down polygons built in Start
 * from child transforms. Every pointer that goes down is kept in _pointerList. Each press, drag or
 * release recomputes actualDirection and InputDirection through CalculateDirection. When the last
 * pointer lifts, the direction returns to None and all buttons fade, and ActivateAllControls and
 * DeactivateAllControls fade the Image colors in and out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MovementControl : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    /// <summary>
    /// Colors for lit and idle buttons, which differ only in alpha (1 against 0.23).
    /// </summary>
    private Color colorNormal = new Color(1f, 1f, 1f, 1f);

    private Color colorFaded = new Color(1f, 1f, 1f, 0.23f);


    private RectTransform imgMovement;

    public Vector2 InputDirection { set; get; }
    [Header("Programer variables")]
    public UnityEngine.UI.Image imgLeft;
    public UnityEngine.UI.Image imgRight, imgDown;

    public Direction actualDirection;
    /// <summary>
    /// Chooses the mode for CalculateDirection. When it is false, the polygon arrays and imgActions
    /// are never set and only the horizontal position decides left or right.
    /// </summary>
    public bool usePolygonColliders;
    public Transform colliders_Left, colliders_Right, colliders_Down;

    private Vector2[] buttonPoint_Left, buttonPoint_Right, buttonPoint_Down;
    /// <summary>
    /// Same RectTransform as imgMovement, but assigned only in polygon mode.
    /// </summary>
    private RectTransform imgActions;

    /// <summary>
    /// Pointers currently down, in press order; the first entry takes over when another pointer
    /// lifts.
    /// </summary>
    List<PointerEventData> _pointerList;
    private bool _isActive = true;
    private Coroutine _activateAnimation;

    // Use this for initialization
    void Start()
    {
        _pointerList = new List<PointerEventData>();

        imgMovement = GetComponent<RectTransform>();
        InputDirection = Vector2.zero;
        actualDirection = Direction.None;
        // Uses the same normalization as the action pad, turning vertices into -1..1 coordinates
        // relative to the pad with Camera.main for both conversions.
        if (usePolygonColliders)
        {
            imgActions = GetComponent<RectTransform>();

            Vector2 pos = Vector2.zero;
            buttonPoint_Left = new Vector2[colliders_Left.childCount];
            Vector2 screenPos;
            for (int indice = 0; indice < buttonPoint_Left.Length; indice++)
            {
                screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, colliders_Left.GetChild(indice).transform.position);
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, screenPos, Camera.main, out pos))
                {
                    pos.x = pos.x / imgActions.sizeDelta.x;
                    pos.y = pos.y / imgActions.sizeDelta.y;

                    float x = imgActions.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;
                    float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

                    InputDirection = new Vector2(x, y);
                    buttonPoint_Left[indice] = InputDirection;
                }
            }                                    
            
            buttonPoint_Right = new Vector2[colliders_Right.childCount];
            for (int indice = 0; indice < buttonPoint_Right.Length; indice++)
            {
                screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, colliders_Right.GetChild(indice).transform.position);
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, screenPos, Camera.main, out pos))
                {
                    pos.x = pos.x / imgActions.sizeDelta.x;
                    pos.y = pos.y / imgActions.sizeDelta.y;

                    float x = imgActions.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;
                    float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

                    InputDirection = new Vector2(x, y);
                    buttonPoint_Right[indice] = InputDirection;
                }
            }                          
            
            buttonPoint_Down = new Vector2[colliders_Down.childCount];
            for (int indice = 0; indice < buttonPoint_Down.Length; indice++)
            {
                screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, colliders_Down.GetChild(indice).transform.position);
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, screenPos, Camera.main, out pos))
                {
                    pos.x = pos.x / imgActions.sizeDelta.x;
                    pos.y = pos.y / imgActions.sizeDelta.y;

                    float x = imgActions.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;
                    float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

                    InputDirection = new Vector2(x, y);
                    buttonPoint_Down[indice] = InputDirection;
                }
            }
        }
    }

    /// <summary>
    /// Maps the pointer into -1..1 pad space and sets the direction; a pointer that does not map
    /// into the rectangle changes nothing.
    /// </summary>
    public void CalculateDirection(PointerEventData ped)
    {
        Vector2 pos = Vector2.zero;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgMovement, ped.position, ped.pressEventCamera, out pos))
        {            
            pos.x = pos.x / imgMovement.sizeDelta.x;

            float x = imgMovement.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;

            if (usePolygonColliders)
            {
                // y is normalized only in polygon mode, so the horizontal mode ignores vertical
                // position entirely.
                pos.y = pos.y / imgActions.sizeDelta.y;

                float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

                InputDirection = new Vector2(x, y);

                CheckPolygonButton(InputDirection);
            }
            else
            {
                InputDirection = new Vector2(x, 0f);

                // The split sits left of center, so a touch at the middle counts as Right:
                // normalized x -0.1 gives Right, -0.5 gives Left, and exactly -0.2 gives Left.
                if (InputDirection.x > -0.2f)
                {
                    actualDirection = Direction.Right;
                    imgRight.color = colorNormal;
                    imgLeft.color = colorFaded;
                }
                else
                {
                    actualDirection = Direction.Left;
                    imgLeft.color = colorNormal;
                    imgRight.color = colorFaded;
                }
            }                      
        }
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        CalculateDirection(ped);
    }

    /// <summary>
    /// Removes only the first entry with the lifted pointer's id; a pointer that was never added is
    /// simply not found.
    /// </summary>
    public virtual void OnPointerUp(PointerEventData ped)
    {
        for(int i = 0; i < _pointerList.Count; i++)
        {
            if(_pointerList[i].pointerId == ped.pointerId)
            {
                _pointerList.RemoveAt(i);
                break;
            }
        }

        if (_pointerList.Count > 0)
        {
            // Another finger is still down, so the direction follows the stored event data of the
            // earliest remaining pointer.
            CalculateDirection(_pointerList[0]);
        }
        else
        {
            InputDirection = Vector2.zero;
            actualDirection = Direction.None;

            imgLeft.color = colorFaded;
            imgRight.color = colorFaded;
            if (imgDown)
            {
                imgDown.color = colorFaded;
            }
        }
    }

    /// <summary>
    /// The pointer is added before the direction is computed, so the newest press sets the
    /// direction at once even while other pointers are held.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData ped)
    {
        _pointerList.Add(ped);
        CalculateDirection(ped);
    }

    public void ActivateAllControls()
    {
        _isActive = true;
        _activateAnimation = StartCoroutine(ActivateAllAnimation());
    }

    /// <summary>
    /// Stops any fade-in and fades every button except the one for the current direction; with
    /// None, both left and right are faded.
    /// </summary>
    public void DeactivateAllControls()
    {
        _isActive = false;
        if (_activateAnimation != null)
            StopCoroutine(_activateAnimation);
        if (actualDirection != Direction.Right)
        {
            imgRight.color = colorFaded;
        }
        if (actualDirection != Direction.Left)
        {
            imgLeft.color = colorFaded;
        }

        if (actualDirection == Direction.None)
        {
            imgRight.color = colorFaded;
            imgLeft.color = colorFaded;
        }

        if (imgDown && (actualDirection != Direction.Bottom))
        {
            imgDown.color = colorFaded;
        }
    }

    /// <summary>
    /// Fades from colorFaded to colorNormal over 0.5 s; at time 0.25 the alpha is (0.23+1)/2 ≈
    /// 0.615. Clearing _isActive ends the loop early without the final set to colorNormal.
    /// </summary>
    public IEnumerator ActivateAllAnimation()
    {
        float duration = 0.5f;
        float time = 0;
        Color startColor = colorFaded;
        Color endColor = colorNormal;
        Color tempCol = startColor;
        while (_isActive && time < duration)
        {
            tempCol = Color.Lerp(startColor, endColor, time / duration);
            imgRight.color = tempCol;
            imgLeft.color = tempCol;
            if (imgDown)
            {
                imgDown.color = tempCol;
            }

            time += Time.deltaTime;
            yield return null;
        }
        if (_isActive)
        {
            imgRight.color = colorNormal;
            imgLeft.color = colorNormal;
            if (imgDown)
            {
                imgDown.color = colorNormal;
            }
        }
    }

    /// <summary>
    /// Everything is faded and the direction reset to None first, so a point outside all polygons
    /// leaves no button lit. Polygons are tested in the order left, right, down, and the first hit
    /// wins.
    /// </summary>
    void CheckPolygonButton(Vector2 vector)
    {
        imgLeft.color = colorFaded;
        imgRight.color = colorFaded;
        if (imgDown)
        {
            imgDown.color = colorFaded;
        }
        actualDirection = Direction.None;

        if (ContainsPoint(buttonPoint_Left, InputDirection))
        {
            imgLeft.color = colorNormal;
            actualDirection = Direction.Left;
        }
        else if (ContainsPoint(buttonPoint_Right, InputDirection))
        {
            imgRight.color = colorNormal;
            actualDirection = Direction.Right;
        }
        else if (ContainsPoint(buttonPoint_Down, InputDirection))
        {
            imgDown.color = colorNormal;
            actualDirection = Direction.Bottom;
        }
    }

    /// <summary>
    /// Same even-odd ray-crossing test as the action pad: a crossing is counted when the edge from
    /// j to i straddles p.y and meets the horizontal line to the right of p.x. Empty arrays give
    /// false.
    /// </summary>
    bool ContainsPoint(Vector2[] polyPoints, Vector2 p)
    {
        var j = polyPoints.Length - 1;
        var inside = false;
        for (int i = 0; i < polyPoints.Length; j = i++)
        {
            if (((polyPoints[i].y <= p.y && p.y < polyPoints[j].y) ||
                 (polyPoints[j].y <= p.y && p.y < polyPoints[i].y)) &&
                (p.x < (polyPoints[j].x - polyPoints[i].x) * (p.y - polyPoints[i].y) / (polyPoints[j].y - polyPoints[i].y) + polyPoints[i].x))

                inside = !inside;
        }
        return inside;
    }
}
