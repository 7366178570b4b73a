/*
 * Runs a floor spike trap from the player's trigger contact: entering or staying sets an opening
 * flag, leaving sets a closing flag, and Update plays one animation at a time on the first child,
 * which must carry a SpriteRenderer and a Collider2D. Both animations share _waitingTime as a
 * delay counter, where zero marks the first tick of a phase and is restored when that phase ends.
 * While the light-as-a-feather item is active the trigger callbacks return early, so neither phase
 * starts.
 */
using UnityEngine;

public class SpikeHidden : MonoBehaviour
{
    public EnumAudios openingSound;

    [Header("Programmer variables")]
    public Sprite[] spritesAnimation;

    private GameObject _spikeActive;
    private SpriteRenderer _spriteRenderer;
    private Spike _spikeScript;

    private bool _opening, _opened, _closing;
    private float _waitingTime;

    private float _timeAnimation;
    private int _totalFrames;
    private int _currentAnimationFrame;
    private float _oneCicleTime;

    [Header("Game designer variables")]
    public float timeToActivate = 1.0f;
    public float timeToDeactivate = 1.0f;

    public float animationOpenTime = 0.2f;
    public float animationCloseTime = 0.5f;

    private void Start()
    {
        _spikeActive = transform.GetChild(0).gameObject;
        _spriteRenderer = _spikeActive.GetComponent<SpriteRenderer>();
        _spikeScript = _spikeActive.GetComponent<Spike>();

        // An optional SpriteReplacer swaps in its own frame array before any animation reads it.
        SpriteReplacer spiteReplacer = GetComponent<SpriteReplacer>();
        if (spiteReplacer)
        {
            spritesAnimation = spiteReplacer.ChangeAnimation();
        }
    }

    void Update()
    {
        // Opening wins over closing, so a player who steps off mid-opening lets the spikes finish
        // rising before the close phase starts.
        if (_opening)
        {
            OpenAnimation();
        }
        else if (_closing)
        {
            CloseAnimation();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!_opened && collision.gameObject.CompareTag("Player"))
        {
            if(SemiSingleton<InventoryManager>.Instance.GetAsLightAsAFeatherActive())
            {
                return;
            }
            _opening = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (SemiSingleton<InventoryManager>.Instance.GetAsLightAsAFeatherActive())
            {
                return;
            }
            _closing = true;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // The !_opened check keeps the spikes from reopening until a close has fully finished,
        // after which standing on the trap starts a new open.
        if (!_opened && collision.gameObject.CompareTag("Player"))
        {
            if (SemiSingleton<InventoryManager>.Instance.GetAsLightAsAFeatherActive())
            {
                return;
            }
            _opening = true;
        }
    }

    private void OpenAnimation()
    {
        if (_waitingTime == 0)
        {
            _spikeActive.SetActive(true);
            _currentAnimationFrame = 0;
            _timeAnimation = 0;
            _totalFrames = spritesAnimation.Length;
            _oneCicleTime = animationOpenTime / _totalFrames;

            if(!Singleton<AudioPoolManager>.Instance.IsAudioPlaying(openingSound))
            {
                Singleton<AudioPoolManager>.Instance.PlayAudio(openingSound);
            }
        }

        // After the delay, with 4 frames and animationOpenTime 0.2, the first step waits 0.05 s to
        // show frame 1 and doubles the step to 0.1 s; the next step jumps straight to frame 3 and
        // enables the child's collider.
        if (_waitingTime < timeToActivate)
        {
            _waitingTime += Time.deltaTime;
        }
        else if (_currentAnimationFrame < _totalFrames - 1)
        {
            _timeAnimation += Time.deltaTime;
            if (_timeAnimation >= _oneCicleTime)
            {
                if (_currentAnimationFrame > 0)
                {
                    _currentAnimationFrame = _totalFrames - 1;
                    _spikeActive.GetComponent<Collider2D>().enabled = true;
                }
                else
                {
                    _currentAnimationFrame++;
                    _oneCicleTime *= 2;
                }
                _spriteRenderer.sprite = spritesAnimation[_currentAnimationFrame];
                _timeAnimation = 0;
            }
        }
        else
        {
            // Reaching the last frame ends the open phase and zeroes the shared delay counter so
            // closing starts its own delay.
            _waitingTime = 0;
            _opening = false;
            _opened = true;
        }
    }

    private void CloseAnimation()
    {
        if (_waitingTime == 0)
        {
            _timeAnimation = 0;
            _totalFrames = spritesAnimation.Length;
            _currentAnimationFrame = _totalFrames - 1;
            _oneCicleTime = animationCloseTime / _totalFrames;
        }

        if (_waitingTime < timeToDeactivate)
        {
            _waitingTime += Time.deltaTime;
        }
        else if (_currentAnimationFrame > 0)
        {
            _timeAnimation += Time.deltaTime;
            if (_timeAnimation >= _oneCicleTime)
            {
                _currentAnimationFrame--;
                _spriteRenderer.sprite = spritesAnimation[_currentAnimationFrame];
                _timeAnimation = 0;
            }
            // With 4 frames and animationCloseTime 0.5, frames step 3, 2, 1 every 0.125 s, and the
            // collider goes off at frame 1, the first index below half the count.
            if (_currentAnimationFrame < (_totalFrames / 2) && _spikeActive.GetComponent<Collider2D>().enabled)
            {
                _spikeActive.GetComponent<Collider2D>().enabled = false;
            }
        }
        else
        {
            // At frame 0 the child is hidden and all flags reset, so the next contact starts again
            // from the delay.
            _spikeActive.SetActive(false);
            _closing = false;
            _opened = false;
            _waitingTime = 0;
        }
    }

}
