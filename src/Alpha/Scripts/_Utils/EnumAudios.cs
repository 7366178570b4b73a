// The value is the index of the sound's pool in AudioPoolManager
public enum EnumAudios
{
    A_UI_Click,
    A_UI_Reward,
    A_Coin_PickUp,
    A_Bag_PickUp,
    A_HealthPotion_PickUp,
    A_ManaPotion_PickUp,
    A_Sword_Swing,
    A_Sword_Hit,
    A_Player_Steps,
    A_Player_ReceiveDamage,
    A_Player_Jump,
    A_Spell_CastFireball,
    A_Spell_Cast,
    A_Enemy_Damage,
    A_StaticEnemy_Projectile,
    A_FireProjectile_Explosion,
    A_Chest_Hit,
    A_Chest_Open,
    A_Destructible_Destroyed,
    A_SpikeHidden_Opening
}
