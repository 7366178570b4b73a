/*
 * Sword-hittable base: isDeath resets on each enable, and CollidedWithSword reports no hit unless
 * a subclass overrides it.
 */
using UnityEngine;

public class Activable : Parseable
{
    public bool isDeath;
    
    public ItemData itemData;

    private void OnEnable()
    {
        isDeath = false;
    }
    /**
     *  Determina si el arreglo es golpeado
     */
    public virtual bool CollidedWithSword(int damage, int directionOfPlayer, bool critical)
    {
        return false;
    }
}
