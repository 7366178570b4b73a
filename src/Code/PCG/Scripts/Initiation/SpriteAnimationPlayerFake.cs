/*
 * Loops the run frames of the Sir or Lady data on this object's SpriteRenderer, choosing between
 * them by the save's isSir. SetIsActive picks the set and restarts at frame 0, and Update then
 * steps one frame per runAnimationTime divided by the frame count.
 */
using UnityEngine;

// Run animation of the fake hero that walks into the dungeon: plays the chosen hero's run frames while active
public class SpriteAnimationPlayerFake : MonoBehaviour
{
    public PlayerAnimationsData animationsDataSir;
    public PlayerAnimationsData animationsDataLady;
    public float runAnimationTime = 1f;

    [HideInInspector]
    public PlayerAnimationsData selected;

    private SpriteRenderer _spriteRenderer;
    private bool _isActive;
    private float _timeAnimation;
    private int _currentAnimationFrame;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (!_isActive)
            return;

        _timeAnimation += Time.deltaTime;
        // For example, 1 second over 8 frames shows a new frame every 0.125 s; any time past that
        // is dropped when the timer resets.
        if (_timeAnimation >= runAnimationTime / selected.runSprites.Length)
        {
            _timeAnimation = 0;
            // After the last frame it wraps back to frame 0.
            _currentAnimationFrame = (_currentAnimationFrame + 1) % selected.runSprites.Length;
            _spriteRenderer.sprite = selected.runSprites[_currentAnimationFrame];
        }
    }

    public void SetIsActive(bool running)
    {
        selected = Singleton<SaveManager>.Instance.saveData.isSir ? animationsDataSir : animationsDataLady;
        _isActive = running;
        _timeAnimation = 0;
        _currentAnimationFrame = 0;

        if (running)
            _spriteRenderer.sprite = selected.runSprites[0];
    }
}
