/*
 * Gives each subclass T one reachable instance. Instance finds an existing T or creates a new
 * GameObject holding one, and Awake destroys later duplicates. Unlike Singleton, the instance is
 * not marked to survive scene loads.
 */
using UnityEngine;

public class SemiSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed instance as null, so the
            // lookup runs again after that.
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    var o = new GameObject(typeof(T).Name);
                    _instance = o.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    //Creamos el semi singleton, puede cambiar entre escenas
    public virtual void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = this as T;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
