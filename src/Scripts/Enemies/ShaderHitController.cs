/*
 * Sets the shader property _Hit on this object's own sprite material to 1 when ActivateHitEffect
 * is called. It sets it back to 0 once Update has counted down hitTime seconds, or at once when
 * the object is disabled.
 */
using UnityEngine;

// Hit flash: raises the sprite material's "_Hit" for a short time
public class ShaderHitController : MonoBehaviour
{
    public float hitTime = 0.1f;

    private Material _material;
    private int _hitId;
    private float _timer;

    private void Awake()
    {
        _material = GetComponent<SpriteRenderer>().material;
        _hitId = Shader.PropertyToID("_Hit");
    }

    private void Update()
    {
        if (_timer <= 0)
            return;

        _timer -= Time.deltaTime;
        if (_timer <= 0)
            _material.SetFloat(_hitId, 0);
    }

    private void OnDisable()
    {
        _timer = 0;
        if (_material != null)
            _material.SetFloat(_hitId, 0);
    }

    public void ActivateHitEffect()
    {
        // Lets a hit arrive before Awake has run.
        if (_material == null)
            Awake();

        _material.SetFloat(_hitId, 1);
        _timer = hitTime;
    }
}
