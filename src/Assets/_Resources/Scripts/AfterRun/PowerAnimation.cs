/*
 * Plays a staged reveal whenever the power panel is enabled. The background fades to a dark tint,
 * the icon pops up to a large scale and shrinks back, and then the elements grow in while an
 * endless float and pulse start on the icon. Each stage starts from the completion callback of the
 * previous LeanTween tween, so the chain runs in order without an update loop. Whether spell or
 * talent particles are used is read from the parent's UI component on enable. OnDisable hides the
 * particles and cancels the icon and background tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PowerAnimation : MonoBehaviour {
    public RectTransform background;
    public GameObject icon;
    public GameObject[] elements;
    public ParticleSystem spellParticles;
    public ParticleSystem talentParticles;
    public Vector3 particlesPosition;
    public ParticleSystem specialSpellParticles;
    public ParticleSystem specialTalentParticles;

    [Header("Open Animation")]
    public float fadeTime = 0.2f;
    public float delayOnIcon = 0.05f;
    public float iconScaleMax = 8.0f;
    public float iconAnimTime = 0.25f;
    public float iconBackTime = 0.2f;
    public float delayOnBack = -1.0f;
    public float elementsScaleTime = 0.2f;
    public LeanTweenType iconEaseType;
    public LeanTweenType elementsEaseType;
    public EnumAudios rewardAudio = EnumAudios.A_UI_Reward;
    public bool showParticles = false;
    public bool showSpecialParticles = false;

    [Header("Idle Animation")]
    public bool animateIdle = true;
    public float idleIconScale = 1.1f;
    public float idleIconScaleTime = 2.5f;
    public LeanTweenType idleScaleEaseType = LeanTweenType.linear;
    public float idlePosLevitate = 30.0f;
    public float idleLevitateTime = 3.0f;
    public LeanTweenType idleLevitateEaseType = LeanTweenType.easeInOutQuad;
    public float idleDelayTime = 0.0f;

    /// <summary>
    /// Local position the icon had at Start. IdleAnimation snaps the icon back to it before each
    /// levitation, so an open that was cut off mid-float does not make the icon drift.
    /// </summary>
    private Vector3 _iconPosition;
    /// <summary>
    /// Chooses between the spell and talent particle systems. It stays true if the parent has
    /// neither UI component.
    /// </summary>
    private bool _isSpell = true;

    /// <summary>
    /// Unity runs the first OnEnable before Start, but IdleAnimation only runs once the tween chain
    /// has finished in a later frame, so this position is cached by then.
    /// </summary>
    void Start() {
        _iconPosition = icon.transform.localPosition;
    }

    /// <summary>
    /// The flag is read before OpenAnimation so the particle choice in the tween callbacks matches
    /// the panel's content. InfoPowerUI wins if both components are present.
    /// </summary>
    void OnEnable() {
        if (transform.parent.GetComponent<InfoPowerUI>() != null) {
            _isSpell = transform.parent.GetComponent<InfoPowerUI>().GetIsSpell();
        }
        else if (transform.parent.GetComponent<RewardPowerUI>() != null) {
            _isSpell = transform.parent.GetComponent<RewardPowerUI>().GetIsSpell();
        }

        OpenAnimation();
    }

    /// <summary>
    /// Only the special particle fields are null-checked here; the normal systems are used
    /// directly.
    /// </summary>
    void OnDisable(){
        if (spellParticles.gameObject.activeSelf) {
            spellParticles.gameObject.SetActive(false);
        }
        if (talentParticles.gameObject.activeSelf) {
            talentParticles.gameObject.SetActive(false);
        }
        if (specialSpellParticles != null && specialSpellParticles.gameObject.activeSelf) {
            specialSpellParticles.gameObject.SetActive(false);
        }
        if (specialTalentParticles != null && specialTalentParticles.gameObject.activeSelf) {
            specialTalentParticles.gameObject.SetActive(false);
        }

        // Cancelling stops the endless idle loops and any pending chain callbacks on the icon and
        // background.
        LeanTween.cancel(icon);
        LeanTween.cancel(background.gameObject);
    }

    public void OpenAnimation() {
        if (showSpecialParticles) {
            AudioPoolManager.Instance.PlayAudio(rewardAudio);
        }

        // FADE IN BACKGROUND
        background.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        // The background alpha, the icon and every element are reset to invisible or zero scale,
        // so each enable replays the whole sequence from the same start.
        icon.transform.localScale = Vector3.zero;
        for (int i = 0; i < elements.Length; i++) {
            elements[i].transform.localScale = Vector3.zero;
        }

        // 232/255, about 0.91, is the final background opacity; every later stage hangs off this
        // tween's completion.
        LeanTween.alpha(background, 232.0f / 255.0f, fadeTime)
            .setOnComplete(() => {
                // ICON ZOOM
                if (showSpecialParticles) {
                    if (_isSpell) {
                        // Special Particles
                        specialSpellParticles.transform.position = particlesPosition;
                        specialSpellParticles.gameObject.SetActive(true);
                        specialSpellParticles.Play();
                    }
                    else {
                        // Special Particles
                        specialTalentParticles.transform.position = particlesPosition;
                        specialTalentParticles.gameObject.SetActive(true);
                        specialTalentParticles.Play();
                    }
                }

                // With special particles the zoom waits for them. With the defaults, 0.2 + 0.05
                // gives a 0.25 s delay after the fade; otherwise the zoom starts at once.
                float delayFirstAnim;
                if (showSpecialParticles) {
                    delayFirstAnim = fadeTime + delayOnIcon;
                }
                else {
                    delayFirstAnim = 0.0f;
                }
                LeanTween.scale(icon, new Vector3(iconScaleMax, iconScaleMax, iconScaleMax), iconAnimTime)
                    .setDelay(delayFirstAnim)
                    .setOnStart(() => {
                        // Normal particles are started in setOnStart, so they begin with the zoom
                        // itself, after any delay.
                        if (showParticles) {
                            if (_isSpell) {
                                // Normal Particles
                                spellParticles.transform.position = particlesPosition;
                                spellParticles.gameObject.SetActive(true);
                                spellParticles.Play();
                            }
                            else {
                                // Normal Particles
                                talentParticles.transform.position = particlesPosition;
                                talentParticles.gameObject.SetActive(true);
                                talentParticles.Play();
                            }
                        }
                    })
                    .setOnComplete(() => {
                        // ICON BACK TO NORMAL SCALE
                        LeanTween.scale(icon, Vector3.one, iconBackTime)
                            .setOnComplete(() => {
                                // SHOW ELEMENTS
                                for (int i = 0; i < elements.Length; i++) {
                                    // All elements grow from zero to full size in parallel.
                                    LeanTween.scale(elements[i], Vector3.one, elementsScaleTime)
                                        .setEase(elementsEaseType);
                                }

                                if (showParticles) {
                                    // WaitForParticles hides active normal particles after a
                                    // second each and switches special ones off at once; it is
                                    // only started when normal particles were requested.
                                    StartCoroutine(WaitForParticles());
                                }
                                if (animateIdle) {
                                    IdleAnimation();
                                }
                            });
                    });
            });
    }

    /// <summary>
    /// The waits are sequential, so if both normal systems were active the talent one would go off
    /// after two seconds. The special systems are switched off without waiting.
    /// </summary>
    public IEnumerator WaitForParticles() {
        // Normal Particles
        if (spellParticles.gameObject.activeSelf) {
            yield return new WaitForSeconds(1.0f);
            spellParticles.gameObject.SetActive(false);
        }
        if (talentParticles.gameObject.activeSelf) {
            yield return new WaitForSeconds(1.0f);
            talentParticles.gameObject.SetActive(false);
        }

        // Special Particles
        if (specialSpellParticles != null && specialSpellParticles.gameObject.activeSelf) {
            specialSpellParticles.gameObject.SetActive(false);
        }
        if (specialTalentParticles != null && specialTalentParticles.gameObject.activeSelf) {
            specialTalentParticles.gameObject.SetActive(false);
        }
    }

    // Apply the idle animations
    public void IdleAnimation() {
        // Scale and position are reset first so the float starts from the resting pose.
        icon.transform.localScale = Vector3.one;
        icon.transform.localPosition = _iconPosition;
        IdleScaleAnimation();
        // The icon rises by idlePosLevitate from its resting y and returns, looping forever. With
        // the defaults it moves 30 units over 3 s each way.
        float y = icon.transform.localPosition.y + idlePosLevitate;
        LeanTween.moveLocalY(icon, y, idleLevitateTime)
            .setLoopPingPong(-1)
            .setEase(idleLevitateEaseType);
    }

    // Idle scale animation
    public void IdleScaleAnimation() {
        // One ping-pong cycle grows the icon to idleIconScale and back. OnComplete then schedules
        // the next cycle, so idleDelayTime is applied again before every pulse.
        LeanTween.scale(icon, new Vector3(idleIconScale, idleIconScale, 0.0f), idleIconScaleTime)
            .setEase(idleScaleEaseType)
            .setDelay(idleDelayTime)
            .setLoopPingPong(1)
            .setOnComplete( IdleScaleAnimation );
    }

    /// <summary>
    /// The flag is read inside the tween callbacks, so it affects the current reveal if it is set
    /// before those callbacks fire.
    /// </summary>
    public void SetShowParticles(bool value) {
        showParticles = value;
    }
}
