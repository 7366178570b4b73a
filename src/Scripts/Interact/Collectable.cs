/*
 * Thrown pickup that Awake and OnEnable launch with a random velocity and a disabled child
 * trigger. Update enables the trigger after timeWaitForPickUp, and hitting a wall layer enables it
 * at once. A player entering the trigger calls the overridable PickUp and deactivates the object.
 * A later OnEnable resets and relaunches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Collectable : MonoBehaviour
{
    [Header("Game designer variables")]
    public Vector2 throwMin = new Vector2(0.5f, 2);
    public Vector2 throwMax = new Vector2(1.0f, 3);

    public float timeWaitForPickUp = 0.3f;

    protected Collider2D _colliderTrigger;
    protected Collider2D _colliderCollision;
    protected Rigidbody2D _rb;
    private float _timer;
    private bool _canPickUp;

    /// <summary>
    /// Set at the end of Awake; OnEnable skips its reset while false because it uses the cached
    /// components.
    /// </summary>
    private bool _init;

    #region Unity methods
    public virtual void Awake()
    {
        _colliderCollision = gameObject.GetComponent<Collider2D>();
        _colliderCollision.isTrigger = false;
        _colliderCollision.enabled = true;

        // The pickup trigger is the first child's collider, and that child must exist.
        _colliderTrigger = gameObject.transform.GetChild(0).GetComponent<Collider2D>();
        _colliderTrigger.isTrigger = true;
        _colliderTrigger.enabled = false;

        _rb = gameObject.GetComponent<Rigidbody2D>();

        // With the defaults x falls in 0.5 to 1 and y in 2 to 3, so the throw always goes up and
        // to the right.
        float x = Random.Range(throwMin.x, throwMax.x);
        float y = Random.Range(throwMin.y, throwMax.y);
        _rb.velocity = new Vector2(x, y);

        _canPickUp = false;

        _init = true;
    }

    public virtual void OnEnable()
    {
        if (_init)
        {
            _timer = 0;
            _canPickUp = false;

            _colliderCollision.isTrigger = false;
            _colliderCollision.enabled = true;

            _colliderTrigger.isTrigger = true;
            _colliderTrigger.enabled = false;

            float x = Random.Range(throwMin.x, throwMax.x);
            float y = Random.Range(throwMin.y, throwMax.y);
            _rb.velocity = new Vector2(x, y);
        }
            
    }

    /// <summary>
    /// The null check covers a disable that comes before Awake has cached the Rigidbody2D.
    /// </summary>
    public virtual void OnDisable()
    {
        if(_rb != null)
            _rb.velocity = new Vector2(0, 0);
    }

    /// <summary>
    /// Controla el tiempo que debe esperar antes de poder coger el objeto
    /// </summary>
    public virtual void Update()
    {
        if (!_canPickUp)
        {
            _timer += Time.deltaTime;

            if(_timer >= timeWaitForPickUp)
            {
                _colliderTrigger.enabled = true;
                _canPickUp = true;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // The trigger is disabled before PickUp so a second overlap cannot run it twice.
            _colliderTrigger.enabled = false;
            PickUp();
            gameObject.SetActive(false);
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Wall layers are found by name; horizontal drift stops, the fall continues and pickup is
        // allowed at once.
        if((other.gameObject.layer == LayerMask.NameToLayer("ParedAtravesable")
            || other.gameObject.layer == LayerMask.NameToLayer("Pared")))
        {
            _rb.velocity = new Vector2(0, _rb.velocity.y);
            _colliderTrigger.enabled = true;
            _canPickUp = true;
        } 
    }
    #endregion

    IEnumerator WaitForEndSoundAndDestroy(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hereda de el para darle un comportamiento al ser cogido
    /// </summary>
    public virtual void PickUp()
    {
        
    }
}
