/*
 * Keeps a particle system animating while the game is paused. Whenever Time.timeScale is near
 * zero, it advances the system by hand using unscaled real time.
 */
using UnityEngine;

public class ParticleAnimator : MonoBehaviour
{
    private double lastTime;

    private ParticleSystem particle;

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }


    private void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    private void OnEnable()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // While time runs normally, only the clock is recorded. This keeps the first paused frame
        // from simulating the whole unpaused span.
        if (Time.timeScale > 0.001f)
        {
            lastTime = Time.realtimeSinceStartup;
            return;
        }
        var tempCurrentTime = Time.realtimeSinceStartup;
        var tempDeltaTime = (float)(tempCurrentTime - lastTime);
        // Passing restart as false continues from the current particle state instead of resetting
        // it.
        particle.Simulate(tempDeltaTime, true, false);
        lastTime = Time.realtimeSinceStartup;
    }
}
