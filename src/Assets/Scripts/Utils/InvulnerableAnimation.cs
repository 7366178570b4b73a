/*
 * Tracks a timed invulnerability window and shows it by blinking the sprite's alpha.
 * MakeInvulnerable sets the flag and duration, taken from the player's stats or passed in, and
 * starts the blink coroutine. Update advances the timer only in the Game state, while the blink
 * uses WaitForSeconds on its own clock, so the flag and the blinking can end at different times.
 * OnEnable clears the state and restores the color cached in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InvulnerableAnimation : MonoBehaviour
{
    private float _timerMAXInvulnerable;
    private float _timerInvulnerable;
    private bool _isInvulnerable;
    private SpriteRenderer _spriteRender;
    private Color _normalColor;

    [Tooltip("Tiempo de un parpadeo")]
    public float timeOneFlash = 0.25f;

    private void Start()
    {
        _spriteRender = GetComponent<SpriteRenderer>();
        _normalColor = _spriteRender.color;
    }

    private void OnEnable()
    {
        _isInvulnerable = false;
        _timerInvulnerable = 0f;
        // OnEnable runs before Start on first activation, so the renderer can still be null here.
        if (_spriteRender != null)
            _spriteRender.color = _normalColor;
    }

    void Update()
    {
        if (Singleton<GameManager>.Instance.GetState() != State.Game)
        {
            return;
        }
        if (_isInvulnerable)
        {
            _timerInvulnerable += Time.deltaTime;
            // Resets the timer to 0 so the next MakeInvulnerable call starts a full window.
            if (_timerInvulnerable >= _timerMAXInvulnerable)
            {
                _timerInvulnerable = 0;
                _isInvulnerable = false;
            }
        }
    }

    public void MakeInvulnerable()
    {
        _isInvulnerable = true;
        _timerMAXInvulnerable = SemiSingleton<PlayerManager>.Instance.statsTemp.invulnerabilityTime;
        StartCoroutine(AnimationInvulnerable());
    }

    public void MakeInvulnerable(float time)
    {
        _isInvulnerable = true;
        _timerMAXInvulnerable = time;
        StartCoroutine(AnimationInvulnerable());
    }

    private IEnumerator AnimationInvulnerable()
    {
        // For example, 1 second at 0.25 per flash gives 4 flashes, and 1.1 seconds rounds up to 5.
        int stepsFlash = Mathf.CeilToInt(_timerMAXInvulnerable / timeOneFlash);
        Color animationAlpha = _normalColor;
        animationAlpha.a = 0.1f;
        _spriteRender.color = animationAlpha;

        for (int i = 0; i < stepsFlash; i++)
        {
            yield return new WaitForSeconds(timeOneFlash);
            // The exact float comparison holds because alpha is only ever assigned these two
            // literals.
            if (animationAlpha.a == 0.8f)
            {
                animationAlpha.a = 0.1f;
            }
            else
            {
                animationAlpha.a = 0.8f;
            }
            _spriteRender.color = animationAlpha;
        }

        // Restores the cached original color, regardless of which alpha the last flash left.
        _spriteRender.color = _normalColor;

        yield return null;
    }

    /// <summary>
    /// Returns if the Player is invulnerable
    /// </summary>
    public bool GetIsInvulnerable()
    {
        return _isInvulnerable;
    }

}
