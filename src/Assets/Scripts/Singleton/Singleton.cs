/*
 * Uses the same find-or-create lookup as SemiSingleton. The first instance to run Awake is marked
 * DontDestroyOnLoad, and any later copy destroys its whole GameObject.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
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

    //Creamos el singleton
    public virtual void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = this as T;
            // Without this, the next scene load would destroy the instance, and Instance would
            // build a fresh one with default state.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
