/*
 * Asset pairing an ID with one movement control and one action control.
 */
using UnityEngine;

public class Control : ScriptableObject {

    public int ID;
    public MovementControl movementControls;
    public ActionControl actionControls;
}
