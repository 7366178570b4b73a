/*
 * Highlights the movement and action controls once the player has touched none of them for
 * `duration` seconds, and removes the highlight on the next direction, action or press. Update
 * counts idle time down and restarts it whenever input is seen, with `_activated` tracking whether
 * the highlight is on. Start also shows the in-game tutorial if the save data says it has not been
 * seen yet.
 */
using UnityEngine;

public class ActivateControlsWithTime : MonoBehaviour {

    [Tooltip("Tiempo que pasa sin tocar ningun boton para resaltarlos")]
    [Header("Game designer variables")]
    public float duration = 2;

    private MovementControl _movementControl;
    private ActionControl _actionControl;
    private bool _activated;
    private float _time;

    public GameObject gameTutorial;

    void Start () {
        _movementControl = GetComponentInChildren<MovementControl>();
        _actionControl = GetComponentInChildren<ActionControl>();
        _time = duration;

        if (!Singleton<SaveManager>.Instance.saveData.TutorialInGame && gameTutorial != null)
        {
            gameTutorial.SetActive(true);
        }
    }
	
	void Update () {
        // The countdown runs only while not highlighted and with no direction, action or press
        // this frame.
        if(!_activated && (_movementControl.actualDirection == Direction.None && _actionControl.actualAction == Action.None && !_actionControl.GetIsJustPressed()))
        {
            _time -= Time.deltaTime;
            if(_time <= 0)
            {
                ActivateAllControls();
                _time = duration;
            }
        }
        else
        {
            if (_activated && (_movementControl.actualDirection != Direction.None || _actionControl.actualAction != Action.None || _actionControl.GetIsJustPressed()))
            {
                DeactivateAllControls();
            }
            // Any input, or idling while already highlighted, restarts the full countdown.
            _time = duration;
        }
    }

    public void ActivateAllControls()
    {
        _activated = true;
        _movementControl.ActivateAllControls();
        _actionControl.ActivateAllControls();
    }

    public void DeactivateAllControls()
    {
        _movementControl.DeactivateAllControls();
        _actionControl.DeactivateAllControls();
        _activated = false;
    }
}
