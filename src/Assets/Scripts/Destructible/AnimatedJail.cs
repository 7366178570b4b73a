/*
 * Fades the sprite on the first child back and forth between its starting alpha and full
 * transparency while the game is in the Game state. Start caches that child's renderer and starts
 * one coroutine that ramps alpha over timeFade, holds for timeDelay, then reverses direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedJail : MonoBehaviour
{
    private GameObject _eye;
    private SpriteRenderer _spriteRender;

    public float timeFade = 2f;
    public float timeDelay = 1f;

    private void Start()
    {
        _eye = transform.GetChild(0).gameObject;
        _spriteRender = transform.GetChild(0).GetComponent<SpriteRenderer>();

        StartCoroutine(FadeTo(0f));
    }

    private IEnumerator FadeTo(float destination)
    {
        float elapsedTime = 0f;
        // This is the alpha change per second. For example, alpha 1 with timeFade 2 gives -0.5,
        // which reaches 0 after 2 seconds.
        float speed = (destination - _spriteRender.color.a) / timeFade;
        Color col = _spriteRender.color;
        float origin = col.a;

        // The state is checked only between legs. Once it leaves Game, the current leg and pause
        // finish and the coroutine ends for good.
        while (Singleton<GameManager>.Instance.GetState() == State.Game)
        {
            while (elapsedTime < timeFade)
            {
                elapsedTime += Time.deltaTime;
                col.a += speed * Time.deltaTime;
                _spriteRender.color = col;
                yield return null;
            }
            // Snaps to the target, because summed deltaTime steps overshoot or fall short of it.
            col.a = destination;
            _spriteRender.color = col;
            yield return new WaitForSeconds(timeDelay);

            elapsedTime = 0f;
            // Swaps the endpoints and flips the rate, so the next leg runs back to where this one
            // started.
            speed = -speed;
            destination = origin;
            origin = col.a;
        }

        yield return 0;
    }

}
