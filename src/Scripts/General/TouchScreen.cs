/*
 * Turns the first touch into vertical swipe events. Update records where a touch began, then
 * measures the travel from that point either when the touch ends or, while it is held, once per
 * swipeTime period, moving the reference point after each timed check. A move longer than
 * pixelSwipeDistance that is more vertical than horizontal sets direction to Up or Down, and
 * IsSwipingUp and IsSwipingDown read that value. Because direction is cleared at the start of
 * every Update, a swipe reads true for a single frame, and nothing reads true while _active is
 * false.
 */
using UnityEngine;

public class TouchScreen : SemiSingleton<TouchScreen>
{
    [Header("Swipe values")]
    [Range(0, 0.5f)] public float swipeTime = 0.1f;
    [Range(0, 1f)] public float swipeDistance = 0.05f;
    private SwipeDirection direction;
    private Vector3 swipePosition;
    private int pixelSwipeDistance;
    private float currentSwipeTime;
    private bool swipeInit;
    private Vector3 currentPos;

    bool _active = true;

    void Awake()
    {
        base.Awake();
        // Converts the fraction of screen height into pixels once, e.g. 1920 × 0.05 = 96 pixels,
        // so later edits to swipeDistance or screen changes have no effect until the next Awake.
        pixelSwipeDistance = (int)(Screen.height * swipeDistance);
    }

    private void Update()
    {
        if (!_active)
            return;

        direction = SwipeDirection.None;

        if (swipeInit)
        {
            currentSwipeTime += Time.deltaTime;
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended)
            {
                swipeInit = false;
                currentSwipeTime = 0;
                currentPos = Input.touches[0].position;

                // Travel is measured from the touch start or from the last timed sample, whichever
                // was recorded most recently.
                if (Vector3.Distance(swipePosition, currentPos) > pixelSwipeDistance)
                {
                    Vector2 swipe = currentPos - swipePosition;

                    // Mostly horizontal moves leave direction at None; screen y grows upward, so a
                    // negative y delta means the finger moved Down.
                    if (Mathf.Abs(swipe.x) < Mathf.Abs(swipe.y))
                    {
                        direction = swipe.y < 0f ? SwipeDirection.Down : SwipeDirection.Up;
                    }
                }
            }
            else if (currentSwipeTime > swipeTime && Input.touchCount > 0)
            {
                currentSwipeTime = 0;
                currentPos = Input.touches[0].position;
                if (Vector3.Distance(swipePosition, currentPos) > pixelSwipeDistance)
                {
                    Vector2 swipe = currentPos - swipePosition;

                    if (Mathf.Abs(swipe.x) < Mathf.Abs(swipe.y))
                    {
                        direction = swipe.y < 0f ? SwipeDirection.Down : SwipeDirection.Up;
                    }
                }

                // The next timed check measures only the movement since this sample, not since the
                // touch began.
                swipePosition = currentPos;
            }
        }

        // Checked after the swipe block, so a new touch sets a fresh start point and re-arms
        // detection for the following frames.
        if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
        {
            swipeInit = true;
            swipePosition = Input.touches[0].position;
        }
    }

    public bool IsSwipingDown()
    {
        if (!_active)
            return false;

        // Bitwise test on the enum: true when direction carries the Down flag set by Update this
        // frame.
        return (SwipeDirection.Down & direction) != 0;
    }

    public bool IsSwipingUp()
    {
        if (!_active)
            return false;

        return (SwipeDirection.Up & direction) != 0;
    }

    public bool GetActive()
    {
        return _active;
    }

    public void SetActive(bool value)
    {
        _active = value;
    }
}
