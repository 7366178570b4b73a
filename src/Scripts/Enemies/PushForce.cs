/*
 * Knocks a 2D body back by setting its Rigidbody2D velocity and shows a hit cue: a
 * ShaderHitController effect when one is attached, otherwise a brief SpriteRenderer tint.
 * _isPushed marks the body as pushed until ReachedGround clears it, and ReachedGround also starts
 * invulnerability when an InvulnerableAnimation is present. Start must run before Push, because it
 * caches the components and the sprite's original color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PushForce : MonoBehaviour
{
    [Header("Game designer variables")]
    public float forceX = 10.0f;
    public float forceY = 10.0f;

    [Space]
    [Tooltip("Tiempo que estara en el color de hit justo al ser golpeado")] public float timeHasBeenHit = 0.1f;
    public Color _hitColor = Color.white;
    private Color _normalColor;
    
    private Rigidbody2D _rb;
    private SpriteRenderer _spriteRender;

    private bool _isPushed;
    private bool _useShader;

    private ShaderHitController _shaderHitController;
    private InvulnerableAnimation _invulnerableAnimation;

    private void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
        _spriteRender = GetComponent<SpriteRenderer>();
        _shaderHitController = GetComponent<ShaderHitController>();
        _invulnerableAnimation = GetComponent<InvulnerableAnimation>();

        if (_shaderHitController)
            _useShader = true;   

        if(_rb == null || _spriteRender == null)
            Debug.LogError("Component " + name + " don't have a Rigidbody2D or a SpriteRender. Can't be pushed.");

        if (_shaderHitController == null && _invulnerableAnimation == null)
            Debug.LogWarning("No shader or invulnerable script attached to component");

        _normalColor = _spriteRender.color;
    }

    void OnEnable()
    {
        // Clears the push flag each time the object is re-enabled, so a body disabled mid-push can
        // be pushed again.
        _isPushed = false;
    }

    /*
     * Aplica una fuerza sobre el personaje con la direccion suministrada y cambia su color temporalmente
     */
    public void Push(int direction, float multiplicator = 1.0f)
    {
        if (_invulnerableAnimation != null)
        {
            // With an InvulnerableAnimation present, a push is ignored while a previous push is
            // active or while invulnerable, but the hit effect below still plays.
            if (!_isPushed && !_invulnerableAnimation.GetIsInvulnerable())
            {
                _isPushed = true;
                // Replaces any current velocity; for example, direction -1, forceX 10, forceY 10
                // and multiplicator 1.5 give (-15, 15).
                _rb.velocity = new Vector2(direction * forceX * multiplicator, forceY * multiplicator);
            }
        }
        else
        {
            // Without an InvulnerableAnimation, nothing blocks repeated pushes.
            _isPushed = true;
            _rb.velocity = new Vector2(direction * forceX * multiplicator, forceY * multiplicator);
        }

        if (_useShader)
            _shaderHitController.ActivateHitEffect();
        else
            StartCoroutine(HasBeenHitAnimation());        
    }

    /*
     * Indica que el enemigo/personaje en cuestion ya ha tocado suelo y puede ser golpeado/empujado de nuevo
     */
    public void ReachedGround()
    {
        _isPushed = false;
        
        if(_invulnerableAnimation != null)
            _invulnerableAnimation.MakeInvulnerable();
    }
    
    IEnumerator HasBeenHitAnimation()
    {
        // The tint lasts timeHasBeenHit seconds, and then the color cached in Start is restored.
        _spriteRender.color = _hitColor;
        yield return new WaitForSeconds(timeHasBeenHit);
        _spriteRender.color = _normalColor;
        yield return null;
    }

    public bool GetIsPushed()
    {
        return _isPushed;
    }

    public bool GetIsInGodMode()
    {
        // Reports true while pushed or while invulnerable.
        if (_isPushed || (_invulnerableAnimation != null && _invulnerableAnimation.GetIsInvulnerable()))
            return true;
        return false;
    }
}
