/*
 * Each frame, places the eye radius units from its starting local position, in the direction of
 * the player.
 */
using UnityEngine;

public class EyeMovement : MonoBehaviour {
    public float radius;
    Transform _player;
    Vector3 _initPos;

    void Start() {
        _player = SemiSingleton<PlayerManager>.Instance.transform;
        _initPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update() {
        transform.localPosition = _initPos + ((_player.position - transform.position).normalized * radius);
    }
}
