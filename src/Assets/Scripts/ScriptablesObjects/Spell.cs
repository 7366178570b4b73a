/*
 * Base asset for castable powers: it holds cast time, cooldown, mana and life costs and a shortcut
 * icon. CanCastSpell checks these costs against the current player, and subclasses override
 * CastSpell with the effect.
 */
using UnityEngine;


public class Spell : Power
{
    [Header("Game designer variables")]
    public float timeToCast;
    public float timeCooldown;
    public int manaCost;
    public int lifeCost;

    public Sprite iconShorcut;

    PlayerManager _player;

    void Start()
    {
        _player = SemiSingleton<PlayerManager>.Instance;
    }

    public bool CanCastSpell()
    {
        // Looks up the player again on every call, so the check always uses the current instance.
        _player = SemiSingleton<PlayerManager>.Instance;
        if(_player != null)
        {
            // The mana cost is scaled by the player's statsTemp.manaCost, so 10 × 1.5 needs 15
            // mana. The life cost is not scaled. Nothing is deducted here.
            if (_player.GetMana() >= manaCost * _player.statsTemp.manaCost && _player.GetLife() >= lifeCost)
                return true;
            else
                SemiSingleton<InGameUI>.Instance.NoEnoughMana();
        }
        return false;
    }

    /// <summary>
    /// Empty by default, so a plain Spell asset does nothing when cast.
    /// </summary>
    public virtual void CastSpell()
    {
        
    }
}
