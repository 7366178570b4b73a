/*
 * Turns touches on an on-screen action pad into one of four actions (left, right, up, and an
 * optional down) by testing the touch point against polygons. Start converts the child transforms
 * under each colliders_ group into polygon vertices in the pad's normalized -1..1 space.
 * OnPointerDown and OnDrag map the pointer into the same space, and ContainsPoint decides which
 * polygon holds it. The chosen action stays in actualAction and InputDirection until OnPointerUp
 * clears them or CheckToReset consumes a left or right press. CanvasGroup alpha fades show the
 * pressed button and whether the pad is active, and a separate coroutine drives a magic cooldown
 * fill on the right button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActionControl : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
    /// <summary>
    /// Alpha given to a button while it is pressed or while the pad is fully active; alphaFaded is
    /// used when a button is idle or deactivated.
    /// </summary>
    public float alphaNormal;
    public float alphaFaded;

    [Header("Programer variables")]
    public CanvasGroup imgLeft;
    public CanvasGroup imgRight, imgUp, imgDown;
    public Camera mainCamera;
    public Transform colliders_Left, colliders_Right, colliders_Up, colliders_Down;


    /// <summary>
    /// Polygon vertices per button in normalized pad space, filled once by Start in the child order
    /// of the matching colliders_ transform, and that order is the polygon's edge order.
    /// buttonPoint_Down stays null when imgDown is not set.
    /// </summary>
    private Vector2[] buttonPoint_Left, buttonPoint_Right, buttonPoint_Up, buttonPoint_Down;
    private RectTransform imgActions;
    public bool isMagicInCoolDown;

    public Action actualAction;
    public Vector2 InputDirection { set; get; }
    /// <summary>
    /// _pressed blocks a second OnPointerDown until OnPointerUp or CheckToReset clears it, while
    /// _isJustpressed is cleared only by OnPointerUp.
    /// </summary>
    private bool _pressed;
    private bool _isJustpressed;
    private bool _isActive = true;
    private Coroutine _activateAnimation;

    // Use this for initialization
    IEnumerator Start()
    {
        imgActions = GetComponent<RectTransform>();
        InputDirection = Vector2.zero;
        actualAction = Action.None;

        mainCamera = SemiSingleton<InGameUI>.Instance.cameraInGame;
        // Collider positions are read one frame after Start begins, not in the first frame.
        yield return null;

        Vector2 pos = Vector2.zero;
        buttonPoint_Left = new Vector2[colliders_Left.childCount];
        Vector2 screenPos;
        for (int indice = 0; indice < buttonPoint_Left.Length; indice++)
        {
            screenPos = RectTransformUtility.WorldToScreenPoint(mainCamera, colliders_Left.GetChild(indice).transform.position);
            // A vertex whose screen point does not map into the pad rectangle keeps its default of
            // (0,0) in the array.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, screenPos, mainCamera, out pos))
            {
                // Divides by the pad size and then maps to -1..1. With pivot 0 and width 200,
                // local x 150 gives 0.75 and 0.75*2-1 = 0.5; with pivot 1, local x -50 gives -0.25
                // and -0.25*2+1 = 0.5. Only a pivot of exactly 1 takes the +1 branch, and any
                // other pivot uses the pivot-0 formula.
                pos.x = pos.x / imgActions.sizeDelta.x;
                pos.y = pos.y / imgActions.sizeDelta.y;

                float x = imgActions.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;
                float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

                // InputDirection is used as scratch here, so after Start it holds the last
                // converted vertex.
                InputDirection = new Vector2(x, y);
                buttonPoint_Left[indice] = InputDirection;
            }
        }

        buttonPoint_Right = new Vector2[colliders_Right.childCount];
        for (int indice = 0; indice < buttonPoint_Right.Length; indice++)
        {
            screenPos = RectTransformUtility.WorldToScreenPoint(mainCamera, colliders_Right.GetChild(indice).transform.position);
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, screenPos, mainCamera, out pos))
            {
                pos.x = pos.x / imgActions.sizeDelta.x;
                pos.y = pos.y / imgActions.sizeDelta.y;

                float x = imgActions.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;
                float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

                InputDirection = new Vector2(x, y);
                buttonPoint_Right[indice] = InputDirection;
            }
        }

        buttonPoint_Up = new Vector2[colliders_Up.childCount];
        for (int indice = 0; indice < buttonPoint_Up.Length; indice++)
        {
            screenPos = RectTransformUtility.WorldToScreenPoint(mainCamera, colliders_Up.GetChild(indice).transform.position);
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, screenPos, mainCamera, out pos))
            {
                pos.x = pos.x / imgActions.sizeDelta.x;
                pos.y = pos.y / imgActions.sizeDelta.y;

                float x = imgActions.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;
                float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

                InputDirection = new Vector2(x, y);
                buttonPoint_Up[indice] = InputDirection;
            }
        }

        // Down is optional: without imgDown no Down polygon is built, and every later Down check
        // is skipped.
        if (imgDown)
        {
            buttonPoint_Down = new Vector2[colliders_Down.childCount];
            for (int indice = 0; indice < buttonPoint_Down.Length; indice++)
            {
                screenPos = RectTransformUtility.WorldToScreenPoint(mainCamera, colliders_Down.GetChild(indice).transform.position);
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, screenPos, mainCamera, out pos))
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
    /// Releases everything whichever pointer lifted: the action and direction are cleared and every
    /// button is faded.
    /// </summary>
    public virtual void OnPointerUp(PointerEventData ped)
    {
        InputDirection = Vector2.zero;
        actualAction = Action.None;

        imgLeft.alpha = alphaFaded;
        imgRight.alpha = alphaFaded;
        imgUp.alpha = alphaFaded;
        if (imgDown)
        {
            imgDown.alpha = alphaFaded;
        }
        _pressed = false;
        _isJustpressed = false;
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        // Further presses are ignored while one is held, so a second finger cannot change the
        // action.
        if (!_pressed)
        {
            Vector2 pos = Vector2.zero;

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, ped.position, ped.pressEventCamera, out pos))
            {
                pos.x = pos.x / imgActions.sizeDelta.x;
                pos.y = pos.y / imgActions.sizeDelta.y;

                float x = imgActions.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;
                float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

                InputDirection = new Vector2(x, y);

                CheckPolygonButton(InputDirection);
            }
            // The pad counts as pressed even when the point falls outside the rectangle or hits no
            // polygon; in that case actualAction keeps its previous value.
            _pressed = true;
            _isJustpressed = true;
        }
    }

    /// <summary>
    /// A drag only changes the action when it started on Up: sliding onto the left or right polygon
    /// switches to that action and lights it, while the Up button keeps its alpha. Any other drag
    /// only updates InputDirection.
    /// </summary>
    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos = Vector2.zero;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgActions, ped.position, ped.pressEventCamera, out pos))
        {
            pos.x = pos.x / imgActions.sizeDelta.x;
            pos.y = pos.y / imgActions.sizeDelta.y;

            float x = imgActions.pivot.x == 1f ? pos.x * 2 + 1 : pos.x * 2 - 1;
            float y = imgActions.pivot.y == 1f ? pos.y * 2 + 1 : pos.y * 2 - 1;

            InputDirection = new Vector2(x, y);

            if (actualAction == Action.Up && ContainsPoint(buttonPoint_Left, InputDirection))
            {
                imgLeft.alpha = alphaNormal;
                actualAction = Action.Left;
            }
            else if (actualAction == Action.Up && ContainsPoint(buttonPoint_Right, InputDirection))
            {
                imgRight.alpha = alphaNormal;
                actualAction = Action.Right;
            }
        }
    }

    /// <summary>
    /// Tests the polygons in the order left, right, up, down and takes the first hit. It reads
    /// InputDirection, which callers set to the same value they pass. Other buttons' alpha is not
    /// reset, and a miss leaves actualAction unchanged.
    /// </summary>
    void CheckPolygonButton(Vector2 vector)
    {
        if (ContainsPoint(buttonPoint_Left, InputDirection))
        {
            imgLeft.alpha = alphaNormal;
            actualAction = Action.Left;
        }
        else if (ContainsPoint(buttonPoint_Right, InputDirection))
        {
            imgRight.alpha = alphaNormal;
            actualAction = Action.Right;
        }
        else if (ContainsPoint(buttonPoint_Up, InputDirection))
        {
            imgUp.alpha = alphaNormal;
            actualAction = Action.Up;
        }
        else if (imgDown && ContainsPoint(buttonPoint_Down, InputDirection))
        {
            imgDown.alpha = alphaNormal;
            actualAction = Action.Down;
        }
    }

    /// <summary>
    /// Consumes a held left or right action by clearing direction, action and _pressed so that a
    /// new press can register. Up and Down stay active until the pointer lifts, and button alpha
    /// and _isJustpressed are left as they are.
    /// </summary>
    public void CheckToReset()
    {
        if (_pressed)
        {
            if (actualAction != Action.None && (actualAction != Action.Up && actualAction != Action.Down))
            {
                InputDirection = Vector2.zero;
                actualAction = Action.None;

                _pressed = false;
            }
        }
    }

    /// <summary>
    /// True from an accepted press until OnPointerUp.
    /// </summary>
    public bool GetIsJustPressed()
    {
        return _isJustpressed;
    }

    /// <summary>
    /// Starts a 0.5 s fade-in and keeps its handle so DeactivateAllControls can stop it.
    /// </summary>
    public void ActivateAllControls()
    {
        _isActive = true;
        _activateAnimation = StartCoroutine(ActivateAllAnimation());
    }

    /// <summary>
    /// Fades every button except the one matching actualAction, so a held button stays lit while
    /// the pad is deactivated.
    /// </summary>
    public void DeactivateAllControls()
    {
        _isActive = false;
        if (_activateAnimation != null)
            StopCoroutine(_activateAnimation);
        if (actualAction != Action.Right)
        {
            imgRight.alpha = alphaFaded;
        }
        if (actualAction != Action.Left)
        {
            imgLeft.alpha = alphaFaded;
        }
        if (actualAction != Action.Up)
        {
            imgUp.alpha = alphaFaded;
        }
        if (imgDown && (actualAction != Action.Down))
        {
            imgDown.alpha = alphaFaded;
        }

    }

    /// <summary>
    /// Interpolates all button alphas from faded to normal over 0.5 s; with alphaFaded 0.2 and
    /// alphaNormal 1, the alpha at time 0.25 is 0.6. Clearing _isActive ends the loop early and
    /// skips the final snap to alphaNormal.
    /// </summary>
    public IEnumerator ActivateAllAnimation()
    {
        float duration = 0.5f;
        float time = 0;
        float startAlpha = alphaFaded;
        float endAlpha = alphaNormal;
        float tempAlpha = 0;
        while (_isActive && time < duration)
        {
            tempAlpha = Mathf.Lerp(startAlpha, endAlpha, time / duration);
            imgRight.alpha = tempAlpha;
            imgLeft.alpha = tempAlpha;
            imgUp.alpha = tempAlpha;
            if (imgDown)
            {
                imgDown.alpha = tempAlpha;
            }

            time += Time.deltaTime;
            yield return null;
        }
        if (_isActive)
        {
            imgRight.alpha = alphaNormal;
            imgLeft.alpha = alphaNormal;
            imgUp.alpha = alphaNormal;
            if (imgDown)
            {
                imgDown.alpha = alphaNormal;
            }
        }
        yield return null;
    }

    /// <summary>
    /// posArray is not read. A coolDownTime of zero or less skips the loop, so the image is shown
    /// and hidden within the same call.
    /// </summary>
    private IEnumerator WaitingCooldown(int posArray, float coolDownTime, Image fillImage)
    {
        isMagicInCoolDown = true;
        fillImage.gameObject.SetActive(true);
        fillImage.fillAmount = 0;

        float elapsedTime = 0.0f;

        // fillAmount tracks elapsed time: 1.5 s into a 3 s cooldown it is 0.5. isMagicInCoolDown
        // stays true until the loop ends.
        while (elapsedTime < coolDownTime)
        {
            elapsedTime += Time.deltaTime;
            fillImage.fillAmount = elapsedTime / coolDownTime;
            yield return 0;
        }
        fillImage.fillAmount = 1;
        fillImage.gameObject.SetActive(false);
        isMagicInCoolDown = false;
    }

    public void StartCoolDownMagic()
    {
        // The fill image is the first child of the right button, and the duration comes from the
        // inventory's total cooldown.
        StartCoroutine(WaitingCooldown(2, SemiSingleton<InventoryManager>.Instance.GetTotalCoolDown(), imgRight.transform.GetChild(0).GetComponent<Image>()));
    }

    /// <summary>
    /// Even-odd ray test that counts the edges crossed by a horizontal ray running right from p; an
    /// odd count means inside. Each edge runs from vertex j to vertex i, and j starts at the last
    /// vertex so the polygon is closed. An empty array returns false.
    /// </summary>
    bool ContainsPoint(Vector2[] polyPoints, Vector2 p)
    {
        var j = polyPoints.Length - 1;
        var inside = false;
        for (int i = 0; i < polyPoints.Length; j = i++)
        {
            // The half-open y test counts a shared vertex once and excludes horizontal edges, so
            // the division never sees equal y values. For the square (-1,-1),(1,-1),(1,1),(-1,1)
            // and p (0,0), only the edges at x 1 and x -1 straddle y 0. Only x 1 lies right of p,
            // so one crossing means inside.
            if (((polyPoints[i].y <= p.y && p.y < polyPoints[j].y) ||
                 (polyPoints[j].y <= p.y && p.y < polyPoints[i].y)) &&
                (p.x < (polyPoints[j].x - polyPoints[i].x) * (p.y - polyPoints[i].y) / (polyPoints[j].y - polyPoints[i].y) + polyPoints[i].x))

                inside = !inside;
        }
        return inside;
    }

}
