/*
 * Fades and lifts a pooled text popup: each enable restarts a one-second timer, moves the text up
 * one unit over that time and schedules its own deactivation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopUpEffect : MonoBehaviour
{
    private bool _active = false;
    private const float _time = 1f;
    private float _currentTime = 0f;

    private TextMeshPro _text;

    private void Awake()
    {
        _text = GetComponent<TextMeshPro>();
    }

    private void Update()
    {
        _currentTime -= Time.deltaTime;
        // Alpha follows the remaining time, so 0.25 s left gives 0.25 opacity.
        _text.alpha = _currentTime / _time;
    }

    private void OnEnable()
    {
        _active = true;
        _currentTime = _time;
        _text.CrossFadeAlpha(0, _time, false);
        LeanTween.moveLocalY(gameObject, transform.localPosition.y + 1f, _time);
        Invoke("Deactivate", _time);
    }

    private void Deactivate()
    {
        _active = false;
        gameObject.SetActive(false);
    }
}
