/*
 * Shows a floating gold-pickup label driven by a small state machine. StartEffect tweens it up to
 * posYdestination, then Update holds it there for timeWaiting seconds. Update then moves it toward
 * posYFade while fading alpha to zero over timeFade, and finally resets and deactivates it.
 * Pickups that arrive mid-effect add to the shown total, restart the wait and trigger a scale
 * beat, one beat at a time.
 */
using UnityEngine;
using TMPro;

public class GoldEffect : MonoBehaviour
{
    public float posYdestination;
    public float timeToMoveToDestination;
    public float timeWaiting;
    public float timeFade;
    public float posYFade;
    public float sizeBeat;
    public float timeBeat;
    private TextMeshPro txt;

    /// <summary>
    /// Only the none state lets a new effect begin; in starting, waiting and fading, StartEffect
    /// adds to the running total instead.
    /// </summary>
    private GoldEfectState state = GoldEfectState.none;
    private Vector3 posOriginal;
    float timeElapsed;
    int _pickUpGold;

    float speedMovement;
    float speedAlpha;

    private enum GoldEfectState
    { 
        starting,
        waiting,
        fading,
        none
    }

    void Start()
    {
        posOriginal = gameObject.transform.localPosition;
        state = GoldEfectState.none;
        // StartEffect writes to txt, so Start must have run before any pickup is shown.
        txt = GetComponent<TextMeshPro>();

        // Fade speeds are per second so Update can derive position and alpha from elapsed time;
        // e.g. destination 1, fade height 2 and timeFade 0.5 give 2 units/s, so at 0.25 s y is 1.5
        // and alpha is 0.5.
        speedMovement = (posYFade - posYdestination) / timeFade;
        speedAlpha = 1 / timeFade;

        // The label starts hidden, and Update does not run while the object is inactive.
        gameObject.SetActive(false);
    }

    void Update()
    {

        if (state == GoldEfectState.waiting)
        {
            timeElapsed += Time.deltaTime;
            if (timeElapsed >= timeWaiting)
            {
                state = GoldEfectState.fading;
                timeElapsed = 0;
            }
        }
        else if (state == GoldEfectState.fading)
        {
            timeElapsed += Time.deltaTime;
            transform.localPosition = new Vector3(posOriginal.x, posYdestination + speedMovement * timeElapsed, posOriginal.z);
            txt.alpha = 1 - speedAlpha * timeElapsed;
            // Restores the original position and full alpha before deactivating, so the next
            // StartEffect begins from the same baseline.
            if (timeElapsed >= timeFade) {
                timeElapsed = 0;
                state = GoldEfectState.none;
                transform.localPosition = posOriginal;
                txt.alpha = 1;
                gameObject.SetActive(false);
            }
               

        }

        // Pressing 2 feeds 10 gold through the same path as a real pickup.
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            StartEffect(10);
        }
    }

    public void StartEffect(int pickUpGold)
    {
        if (state == GoldEfectState.none)
        {
            _pickUpGold = pickUpGold;
            txt.text = _pickUpGold + " " + LocalizationManager.Instance.GetLocalizedValue("gold");
            state = GoldEfectState.starting;
            //initialize movement
            LeanTween.moveLocalY(this.gameObject, posYdestination, timeToMoveToDestination).setEaseOutExpo().setOnComplete( delegate ()
           {
               state = GoldEfectState.waiting;
           });
        }
        else if (state == GoldEfectState.starting || state == GoldEfectState.waiting)
        {
            _pickUpGold += pickUpGold;
            txt.text = _pickUpGold + " " + LocalizationManager.Instance.GetLocalizedValue("gold");
            // Resetting the timer makes the label wait the full timeWaiting again after this
            // pickup.
            timeElapsed = 0;
            DoBeat();
        }
        else if (state == GoldEfectState.fading)
        {
            _pickUpGold += pickUpGold;
            txt.text = _pickUpGold + " " + LocalizationManager.Instance.GetLocalizedValue("gold");
            timeElapsed = 0;
            // Snaps back to the top of the rise at full opacity and returns to waiting, cancelling
            // the fade in progress.
            transform.localPosition = new Vector3(posOriginal.x, posYdestination, posOriginal.z);
            txt.alpha = 1;
            state = GoldEfectState.waiting;
            DoBeat();
        }
    }


    void DoBeat ()
    {
        // The flag ignores beats requested while one is running, so scale tweens never stack; the
        // label grows to sizeBeat on x and y, then shrinks back to 1, each step taking timeBeat.
        if (isDoingBeat == false)
        {
            isDoingBeat = true;
            LeanTween.scale(this.gameObject, new Vector3(sizeBeat, sizeBeat, 1), timeBeat).setOnComplete(delegate ()
           {
               LeanTween.scale(this.gameObject, new Vector3(1, 1, 1), timeBeat).setOnComplete(delegate ()
              {
                  isDoingBeat = false;
              });

           });
        }
    }

    bool isDoingBeat = false;
}
