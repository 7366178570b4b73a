/*
 * Plays a reward reveal on enable. The background fades in, a spinning box zooms up and
 * disappears, and the icon appears in its place. The icon then settles from an enlarged size with
 * a small rotation wobble, and the extra elements grow in. Every step is chained through LeanTween
 * completion callbacks. showParticles decides whether the reward sound, the tinted box colour and
 * the particle burst are used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RewardAnimation : MonoBehaviour {
    public RectTransform background;
    public GameObject icon;
    public GameObject rewardBox;
    public Color rewardBoxColor;
    public GameObject[] elements;
    public ParticleSystem rewardParticles;

    [Header("Open Animation")]
    public float fadeTime = 0.2f;
    public float boxScaleMax = 8.0f;
    public float boxAnimTime = 0.25f;
    public float iconBackTime = 0.2f;
    public float delayOnBack = -1.0f;
    public float elementsScaleTime = 0.2f;
    public LeanTweenType boxEaseType;
    public LeanTweenType elementsEaseType;
    public EnumAudios rewardAudio = EnumAudios.A_UI_Reward;
    public bool showParticles = false;

    void OnEnable() {
        OpenAnimation();
    }

    /// <summary>
    /// Hides the burst so it does not linger if the panel closes mid-animation.
    /// </summary>
    void OnDisable(){
        rewardParticles.gameObject.SetActive(false);
    }

    public void OpenAnimation() {
        if (showParticles) {
            AudioPoolManager.Instance.PlayAudio(rewardAudio);
        }

        // FADE IN BACKGROUND
        background.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        // The icon starts hidden and turned 20 degrees further about z. Its later tweens turn it
        // by 360, -45, +45 and -20, a net full turn, so it ends at the angle it had before this
        // call.
        icon.SetActive(false);
        icon.transform.localScale = new Vector3(2.4f, 2.4f, 1.0f);
        Vector3 iconFinalRotation = icon.transform.rotation.eulerAngles;
        iconFinalRotation.z += 20.0f;
        icon.transform.rotation = Quaternion.Euler(iconFinalRotation);
        rewardBox.transform.localScale = Vector3.zero;
        rewardBox.transform.rotation = Quaternion.identity;
        // The box colour follows showParticles: rewardBoxColor with particles, white without.
        if (showParticles) {
            rewardBox.GetComponent<Image>().color = rewardBoxColor;
        }
        else {
            rewardBox.GetComponent<Image>().color = Color.white;
        }
        rewardBox.SetActive(true);
        for (int i = 0; i < elements.Length; i++) {
            elements[i].transform.localScale = Vector3.zero;
        }

        // The background fades to 232/255 (about 0.91) opacity before anything else moves.
        LeanTween.alpha(background, 232.0f / 255.0f, fadeTime)
            .setOnComplete(() => {
                // REWARD BOX ZOOM
                if (showParticles) {
                    rewardParticles.gameObject.SetActive(true);
                    rewardParticles.transform.position = rewardBox.transform.position;
                    rewardParticles.Play();
                }

                // Three tweens run together for boxAnimTime: the hidden icon spins once, and the
                // box spins to 860 degrees while growing to boxScaleMax.
                LeanTween.rotateAround(icon, Vector3.forward, 360.0f, boxAnimTime)
                    .setEase(boxEaseType)
                    .setDelay(0.05f);
                LeanTween.rotateZ(rewardBox, 860.0f, boxAnimTime);
                LeanTween.scale(rewardBox, new Vector3(boxScaleMax, boxScaleMax, boxScaleMax), boxAnimTime)
                    .setOnComplete(() => {
                        // Once the box reaches full size it is swapped for the icon, which grows
                        // from 2.4 to 3.4 over half the box time.
                        rewardBox.SetActive(false);
                        icon.SetActive(true);

                        LeanTween.scale(icon, new Vector3(3.4f, 3.4f, 1.0f), boxAnimTime / 2.0f)
                            .setEase(boxEaseType)
                            .setDelay(delayOnBack)
                            .setOnComplete(() => {
                                // The wobble takes three steps of half iconBackTime each, 1.5 ×
                                // iconBackTime in all (0.3 s with the default). The scale back to
                                // one runs in parallel for only iconBackTime.
                                LeanTween.rotateAround(icon, Vector3.back, 45.0f, iconBackTime / 2.0f)
                                    .setOnComplete(() => {
                                        LeanTween.rotateAround(icon, Vector3.forward, 45.0f, iconBackTime / 2.0f)
                                            .setOnComplete(() => {
                                                LeanTween.rotateAround(icon, Vector3.back, 20.0f, iconBackTime / 2.0f)
                                                    .setEase(boxEaseType);
                                            }
                                        );
                                    });

                                // ICON BACK TO NORMAL SCALE
                                LeanTween.scale(icon, Vector3.one, iconBackTime)
                                    .setEase(boxEaseType)
                                    .setOnComplete(() => {
                                    // SHOW ELEMENTS
                                    for (int i = 0; i < elements.Length; i++) {
                                        LeanTween.scale(elements[i], Vector3.one, elementsScaleTime)
                                            .setEase(elementsEaseType);
                                    }
                                    // StartCoroutine runs WaitForParticles up to its first yield
                                    // straight away, so it sees the burst still active and hides
                                    // it a second later. The next line leaves the burst active
                                    // meanwhile when showParticles is true.
                                    StartCoroutine(WaitForParticles());
                                    rewardParticles.gameObject.SetActive(showParticles);
                                });
                            }
                        );
                    }
                );
            }
        );
    }

    public IEnumerator WaitForParticles() {
        if (rewardParticles.gameObject.activeSelf) {
            yield return new WaitForSeconds(1.0f);
            rewardParticles.gameObject.SetActive(false);
        }
    }

    public void SetShowParticles(bool value) {
        showParticles = value;
    }
}
