/*
 * Defines talents as designer-tuned assets whose one entry point, ActivateTalent, applies the
 * talent's effect. Some subclasses rewrite the run's stats in PlayerManager.statsTemp directly,
 * then call AddLife or AddMana so current values follow the new maxima. Others only set a flag on
 * InventoryManager and pass themselves along, leaving the ongoing effect to that manager.
 * Stat-changing talents scale from the current statsTemp values, so a second call compounds on
 * numbers that are already changed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Base type for every talent; valuesKey and valuesIcons are plain data with no logic here, and
/// ActivateTalent does nothing unless a subclass overrides it.
/// </summary>
public class Talent : Power
{
	public string valuesKey;
	public string[] valuesIcons;

	public virtual void ActivateTalent() { }
}

public class Talent_AdvancedMedicine : Talent
{
	[Header("Game designer variables")]
	[Range(0f,1f)]
	public float lifeIncreasePerc;
	public float secondsForRegeneration;
	public override void ActivateTalent()
	{
		// Passes this instance, so lifeIncreasePerc and secondsForRegeneration reach
		// InventoryManager with the flag; no stat is changed here.
		SemiSingleton<InventoryManager>.Instance.SetAdvancedMedicineActive(true, this);
	}
}

public class Talent_ArcaneRecovery : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float manaIncreasePerc;
	public float secondsForRegeneration;
	public override void ActivateTalent()
	{
		SemiSingleton<InventoryManager>.Instance.SetArcaneRecoveryActive(true, this);
	}
}

public class Talent_ArcaneSacrifice : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float manaPercToDecrease;
	[Range(0f, 1f)]
	public float lifePercToIncrease;

	public override void ActivateTalent()
	{
		SemiSingleton<InventoryManager>.Instance.SetArcaneSacrificeActive(true, this);
	}
}

public class Talent_AsLightAsAFeather : Talent
{
	public override void ActivateTalent()
	{
		SemiSingleton<InventoryManager>.Instance.SetAsLightAsAFeatherActive(true);
	}
}

public class Talent_Bloodsucker : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float lifeDecreasePerc;
	[Range(0f, 1f)]
	public float lifeRecoveryPercOnHit;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		// FloorToInt rounds the loss down: maxLife 100 with lifeDecreasePerc 0.155 gives 15.5, so
		// 15 is removed and maxLife becomes 85.
		int lifeDecrease = Mathf.FloorToInt(pm.statsTemp.maxLife * (lifeDecreasePerc)); //El porcentaje de vida a perder
		pm.statsTemp.maxLife -= lifeDecrease; //Le quito el porcentaje de vida maxima

		pm.AddLife(0); //Para refrescar los valores de vida
		// The max life cut happens here at once, while the on-hit recovery in
		// lifeRecoveryPercOnHit is handed to InventoryManager through this instance.
		SemiSingleton<InventoryManager>.Instance.SetBloodsuckerActive(true, this);
	}
}

public class Talent_BullyWizard : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float manaIncreasePerc;
	[Range(0f, 1f)]
	public float attackDamageIncreasePerc;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		// Both gains are taken from the values before either changes, and they are rounded up:
		// maxMana 50 at 0.25 gives 12.5, so 13, and maxMana becomes 63.
		int manaIncrease = Mathf.CeilToInt(pm.statsTemp.maxMana * (manaIncreasePerc)); 
		int attackIncrease = Mathf.CeilToInt(pm.statsTemp.attackDamage * (attackDamageIncreasePerc)); 

		pm.statsTemp.maxMana += manaIncrease; 
		pm.statsTemp.attackDamage += attackIncrease; 

		// The 13 added to the cap is also added to current mana.
		pm.AddMana(manaIncrease); 
	}
}

public class Talent_DarkSacrifice : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float transferPercentage;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		// The same rounded-up amount leaves maxLife and joins maxMana: maxLife 100 at 0.2 moves
		// 20, leaving a life cap of 80 and adding 20 to the mana cap.
		int transferAmount = Mathf.CeilToInt(pm.statsTemp.maxLife * (transferPercentage));
		pm.statsTemp.maxLife -= transferAmount; 
		pm.statsTemp.maxMana += transferAmount;

		// Life is refreshed against the lowered cap first, then the moved amount is granted as
		// current mana.
		pm.AddLife(0); 
		pm.AddMana(transferAmount);


	}
}

public class Talent_DivineBlessing : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float lifeIncreasePerc;
	[Range(0f, 1f)]
	public float spellPowerIncreasePerc;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		int lifeIncrease = Mathf.CeilToInt(pm.statsTemp.maxLife * (lifeIncreasePerc)); 
		// Spell power is scaled, but its gain is rounded up to a whole number: spellPower 1.2 at
		// 0.5 gives 0.6, so 1 is added.
		int spellIncrease = Mathf.CeilToInt(pm.statsTemp.spellPower * (spellPowerIncreasePerc));

		pm.statsTemp.maxLife += lifeIncrease; 
		pm.statsTemp.spellPower += spellIncrease; 

		pm.AddLife(lifeIncrease);
	}
}

public class Talent_ForcedAmbition : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float lifeLossPercentage;
	[Range(0f, 1f)]
	public float dropIncreasePerc;
	[Range(0f, 1f)]
	public float damageIncreasePerc;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		// Life loss rounds down, attack gain rounds up, and the drop chance gain is not rounded:
		// dropChance 0.2 at 0.5 becomes 0.3.
		int lifeLoss = Mathf.FloorToInt(pm.statsTemp.maxLife * (lifeLossPercentage));
		float dropIncrease= pm.statsTemp.dropChance * dropIncreasePerc;
		int attackIncrease = Mathf.CeilToInt(pm.statsTemp.attackDamage * damageIncreasePerc);

		pm.statsTemp.maxLife -= lifeLoss;
		pm.statsTemp.dropChance += dropIncrease;
		pm.statsTemp.attackDamage += attackIncrease;

		pm.AddLife(0); //Para refrescar los valores de vida
	}
}

public class Talent_GrailsPower : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float transferPercentage;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		// Mirror of Talent_DarkSacrifice: maxMana 40 at 0.25 moves 10 from the mana cap to the
		// life cap, AddMana(0) refreshes mana, and the 10 is granted as current life.
		int transferAmount = Mathf.CeilToInt(pm.statsTemp.maxMana * (transferPercentage));
		pm.statsTemp.maxMana -= transferAmount;
		pm.statsTemp.maxLife += transferAmount;


		pm.AddMana(0); 
		pm.AddLife(transferAmount);
	}
}

public class Talent_LightSword : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float attackSpeedPercToIncrease;
	[Range(0f, 1f)]
	public float attackDamagePercToDecrease;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		// Attack speed is scaled without rounding, while the damage cut is rounded up:
		// attackDamage 10 at 0.15 gives 1.5, so damage drops by 2 to 8.
		float attackSpeedToIncrease = pm.statsTemp.attackSpeed * (attackSpeedPercToIncrease);
		int attackDamageToDecrease = Mathf.CeilToInt(pm.statsTemp.attackDamage * attackDamagePercToDecrease);

		pm.statsTemp.attackSpeed += attackSpeedToIncrease;
		pm.statsTemp.attackDamage -= attackDamageToDecrease;
	}
}

public class Talent_PatiencesVirtue : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float speedPercToDecrease;
	[Range(0f, 1f)]
	public float lifePercToIncrease;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		// Speed falls by a plain fraction (movementSpeed 5 at 0.2 becomes 4); the life gain is
		// rounded up and also granted as current life.
		float speedToDecrease = pm.statsTemp.movementSpeed * speedPercToDecrease;
		int lifeToIncrease = Mathf.CeilToInt(pm.statsTemp.maxLife * (lifePercToIncrease));

		pm.statsTemp.movementSpeed -= speedToDecrease;
		pm.statsTemp.maxLife += lifeToIncrease;

		pm.AddLife(lifeToIncrease);
	}
}

public class Talent_Sangreal : Talent
{
	[Header("Game designer variables")]
	[Tooltip("Mínimo de monedas que te spawnea al recibir daño")]
	public int minCoinsToSpawn;

	[Tooltip("Máximo de monedas que te spawnea al recibir daño")]
	public int maxCoinsToSpawn;

	[Tooltip("Mínimo de daño a recibir para spawnear las monedas mínimas")]
	public int minDamageToSpawn;

	[Tooltip("Máximo de daño a recibir para spawnear las monedas máximas")]
	public int maxDamageToSpawn;

	[Tooltip("Altura del personaje a la que spawnear las monedas")]
	public float heightToSpawn;

	public override void ActivateTalent()
	{
		// Only enables the effect; the coin, damage and height fields reach InventoryManager
		// through this instance, and nothing here reads them.
		SemiSingleton<InventoryManager>.Instance.SetSangrealActive(true, this);
	}
}

public class Talent_Soulsucker : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float manaDecreasePerc;
	[Range(0f, 1f)]
	public float manaRecoveryPercOnHit;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		// maxMana 50 at 0.1 removes 5 from the cap, rounded down; AddMana(0) refreshes mana before
		// the on-hit recovery is enabled.
		int manaDecrease = Mathf.FloorToInt(pm.statsTemp.maxMana * (manaDecreasePerc)); 
		pm.statsTemp.maxMana -= manaDecrease; 
		pm.AddMana(0);

		SemiSingleton<InventoryManager>.Instance.SetSoulsuckerActive(true, this);
		
	}
}

public class Talent_TheRunner : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float speedPercToIncrease;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;
		// Each call multiplies speed again: two activations at 0.1 turn 5 into 5.5 and then 6.05.
		float speedToIncrease = pm.statsTemp.movementSpeed * speedPercToIncrease;

		pm.statsTemp.movementSpeed += speedToIncrease;
	}
}

public class Talent_TwoHandedSword : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float attackSpeedPercToDecrease;
	[Range(0f, 1f)]
	public float attackDamagePercToIncrease;

	public override void ActivateTalent()
	{
		PlayerManager pm = SemiSingleton<PlayerManager>.Instance;

		float attackSpeedToDecrease = pm.statsTemp.attackSpeed * attackSpeedPercToDecrease;
		int attackDamageToIncrease = Mathf.CeilToInt(pm.statsTemp.attackDamage * attackDamagePercToIncrease);

		pm.statsTemp.attackSpeed -= attackSpeedToDecrease;
		pm.statsTemp.attackDamage += attackDamageToIncrease;
	}
}

public class Talent_Vampirism : Talent
{
	[Header("Game designer variables")]
	[Range(0f, 1f)]
	public float lifeDecreasePerc;
	public float secondsForLifeLoss;
	[Range(0f, 1f)]
	public float lifeRecoveryPercOnHit;

	public override void ActivateTalent()
	{
		// No stat changes here; lifeDecreasePerc, secondsForLifeLoss and lifeRecoveryPercOnHit
		// reach InventoryManager only through this instance.
		SemiSingleton<InventoryManager>.Instance.SetVampirismActive(true, this);

	}
}
