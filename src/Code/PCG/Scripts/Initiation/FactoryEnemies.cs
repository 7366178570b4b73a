/*
 * MonoBehaviour with a private _virtualEnemies field and empty Start and FillWithData bodies.
 */
using UnityEngine;

public class FactoryEnemies : MonoBehaviour
{
    private VirtualEnemies _virtualEnemies;

    private void Start()
    {
        
    }

    public void FillWithData()
    {

    }
}
