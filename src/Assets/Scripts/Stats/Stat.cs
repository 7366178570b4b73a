/*
 * Keeps one upgradable player stat. Its level, unlock state and current cost live in a private
 * StatData, mirrored into SaveManager.saveData.statsData at the slot given by (int)statType, while
 * the stat's value itself lives in saveData.statsPermanents. Start chooses between InitStat, which
 * writes the designer defaults, and LoadStat, which reads saved progress. Upgrade then raises the
 * level, adds skillUpgrade to the permanent value within maxStat, and saves. Fake methods change
 * only the in-memory StatData and never save; each method that writes saveData calls SaveLocal
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class Stat : ScriptableObject
{
	[Header("Programmer variables")]
	[Tooltip("Coste por nivel del jugador (tiene que ser el mismo en todos los stats)")]
	public int costPerPlayerLevel;

	[Tooltip("Key del nombre del stat")]
	public string nameKey;

	[Tooltip("Key del next level del stat")]
	public string nextLevelKey;

	[Tooltip("Key de la info del stat")]
	public string infoKey;

	[Tooltip("Key de la frase del stat")]
	public string phraseKey;

	[Tooltip("Key del personaje de la frase del stat")]
	public string characterKey;

	[Tooltip("Tipo del stat")]
	public StatType statType;

	[Tooltip("Icono en color")]
	public Sprite iconColor;

	[Tooltip("Icono en gris")]
	public Sprite iconGray;

	[Header("Game designer variables")]
	[Tooltip("Numero de niveles")]
	public int maxLevels;

	[Tooltip("Coste inicial")]
	public int initialCost;

	[Tooltip("Aumento de coste por nivel")]
	public int costPerLevel;

	[Tooltip("Mejora habilidad por nivel")]
	public float skillUpgrade;

	[Tooltip("Stat inicial del jugador")]
	public float initialStat;

	/// <summary>
	/// An upper bound for most stat types, but a lower bound for ManaCost and EntryCost in Upgrade.
	/// </summary>
	[Tooltip("Stat maximo del jugador")]
	public float maxStat;

	[Tooltip("Desbloqueado desde el inicio?")]
	public bool unlockedOnStart;

	[Tooltip("Mejoras que desbloquea")]
	public Stat[] statsToUnlock;

	/// <summary>
	/// Set in the inspector, but FakeInit overwrites it for the Life stat.
	/// </summary>
	public StatType[] fakeTypesToUnlock;

	/// <summary>
	/// Created in Start or FakeInit; every getter and upgrade method reads it, so one of those must
	/// run first.
	/// </summary>
	private StatData _statData;
	private SaveManager _saveManager;

	/// <summary>
	/// Must be called by the owner before the other methods, since it creates _statData and fetches
	/// _saveManager. A saved player level of 1 is treated as a fresh profile and reset to defaults;
	/// a higher level means progress exists, and Upgrade raises that level on every upgrade.
	/// </summary>
	public void Start()
	{
		_statData = new StatData();
		_saveManager = Singleton<SaveManager>.Instance;

		if(_saveManager.saveData.statsPermanents.level == 1)
		{
			InitStat();
		}
		else
		{
			LoadStat();
		}
	}

	/// <summary>
	/// In-memory setup that never touches SaveManager: _saveManager stays unset, so after FakeInit
	/// alone only the getters, GetActualGemsCost and the Fake methods can be used.
	/// </summary>
	public void FakeInit()
	{
		_statData = new StatData();
		_statData.actualLevel = 0;

		if (unlockedOnStart)
		{
			_statData.unlocked = true;
		}
		else
		{
			_statData.unlocked = false;
		}

		_statData.actualCost = initialCost;

		// For Life, every FakeInit replaces the inspector list with Resistance and
		// InvulnerabilityTime.
		if (statType == StatType.Life)
		{
			fakeTypesToUnlock = new StatType[2];
			fakeTypesToUnlock[0] = StatType.Resistance;
			fakeTypesToUnlock[1] = StatType.InvulnerabilityTime;
		}
	}

	public void InitStat()
	{
		_statData.actualLevel = 0;
		// Each field is written to the matching statsData slot right after the local copy, so
		// saved and in-memory data agree before SaveLocal.
		_saveManager.saveData.statsData[(int)statType].actualLevel = _statData.actualLevel;

		if(unlockedOnStart)
		{
			_statData.unlocked = true;
		}
		else
		{
			_statData.unlocked = false;
		}
		_saveManager.saveData.statsData[(int)statType].unlocked = _statData.unlocked;

		_statData.actualCost = initialCost;
		_saveManager.saveData.statsData[(int)statType].actualCost = _statData.actualCost;

		//Inicializa los stats a los valores iniciales
		switch (statType)
		{
			// Integer stats truncate initialStat, so 10.9 becomes 10; the float stats keep it
			// unchanged.
			case StatType.Life:
				_saveManager.saveData.statsPermanents.maxLife = (int)initialStat;
				break;
			case StatType.Mana:
				_saveManager.saveData.statsPermanents.maxMana = (int)initialStat;
				break;
			case StatType.Resistance:
				_saveManager.saveData.statsPermanents.resistance = (int)initialStat; //Resistance sera un porcentaje que se restara al daño recibido
				break;
			case StatType.SpellPower:
				_saveManager.saveData.statsPermanents.spellPower = initialStat;
				break;
			case StatType.AttackDamage:
				_saveManager.saveData.statsPermanents.attackDamage = (int)initialStat;
				break;
			case StatType.AttackSpeed:
				_saveManager.saveData.statsPermanents.attackSpeed = initialStat;
				break;
			case StatType.CriticalChance:
				_saveManager.saveData.statsPermanents.criticalChance = initialStat;
				break;
			case StatType.CriticalDamage:
				_saveManager.saveData.statsPermanents.criticalDamage = initialStat;
				break;
			case StatType.GoldEarnings:
				_saveManager.saveData.statsPermanents.goldEarnings = initialStat;
				break;
			case StatType.PotionsUpgrade:
				_saveManager.saveData.statsPermanents.potionsUpgrade = initialStat;
				break;
			case StatType.InvulnerabilityTime:
				_saveManager.saveData.statsPermanents.invulnerabilityTime = initialStat;
				break;
			case StatType.ManaCost:
				_saveManager.saveData.statsPermanents.manaCost = initialStat;
				break;
			case StatType.EntryCost:
				_saveManager.saveData.statsPermanents.entryCost = initialStat;
				break;
			case StatType.ResurrectionChance:
				_saveManager.saveData.statsPermanents.resurrectionChance = initialStat;
				break;
			case StatType.DropChance:
				_saveManager.saveData.statsPermanents.dropChance = initialStat;
				break;
			case StatType.MovementSpeed:
				_saveManager.saveData.statsPermanents.movementSpeed = initialStat;
				break;
			default:
				break;
		}

		// A statType with no case still has its level, unlock state and cost reset before this
		// save.
		Singleton<SaveManager>.Instance.SaveLocal(); //Guardamos todo
	}

	public void LoadStat()
	{
		// Copies back only the three saved values; the stat's value stays in statsPermanents and
		// is not read here.
		_statData.actualLevel = _saveManager.saveData.statsData[(int)statType].actualLevel;
		_statData.unlocked = _saveManager.saveData.statsData[(int)statType].unlocked;
		_statData.actualCost = _saveManager.saveData.statsData[(int)statType].actualCost;
		
	}

	/// <summary>
	/// Unlocks and raises the level with no maxLevels check, and prices it without UpdateCost's
	/// player-level term: initialCost 100, costPerLevel 50, going from level 0 to 1 gives 150.
	/// </summary>
	public void FakeUpgrade()
	{
		_statData.unlocked = true;
		_statData.actualLevel++;
		_statData.actualCost = initialCost + (costPerLevel * _statData.actualLevel);
	}

	public void Upgrade()
	{
		// At maxLevels the call does nothing, not even a save.
		if(_statData.actualLevel < maxLevels)
		{
			//Aumento en 1 el nivel en la data del mejora
			_statData.actualLevel++;
			// The player level counts upgrades across all stats and feeds both UpdateCost and the
			// check in Start.
			_saveManager.saveData.statsPermanents.level++;

			//Actualizamos info del stat en data
			_saveManager.saveData.statsData[(int)statType].actualLevel = _statData.actualLevel;
			_saveManager.saveData.statsData[(int)statType].unlocked = _statData.unlocked;
			// The cost is stored unchanged, because this method never recalculates it; UpdateCost
			// must be called to price the next level.
			_saveManager.saveData.statsData[(int)statType].actualCost = _statData.actualCost;

			//Aumenta el stat correspondiente
			switch (statType)
			{
				case StatType.Life:

					// Integer stats add a truncated skillUpgrade: 2.7 adds 2, and a skillUpgrade
					// below 1 adds nothing.
					_saveManager.saveData.statsPermanents.maxLife += (int)skillUpgrade;

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.maxLife > maxStat)
						_saveManager.saveData.statsPermanents.maxLife = (int)maxStat;

					break;
				case StatType.Mana:

					_saveManager.saveData.statsPermanents.maxMana += (int)skillUpgrade;

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.maxMana > maxStat)
						_saveManager.saveData.statsPermanents.maxMana = (int)maxStat;

					break;
				case StatType.Resistance:

					_saveManager.saveData.statsPermanents.resistance += (int)skillUpgrade; //Resistance sera un porcentaje que se restara al daño recibido

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.resistance > maxStat)
						_saveManager.saveData.statsPermanents.resistance = (int)maxStat;

					break;
				case StatType.SpellPower:

					_saveManager.saveData.statsPermanents.spellPower += skillUpgrade;
					// Float stats are rounded to two decimals before the clamp, so repeated steps
					// do not drift: 1.2 + 0.1 is stored as 1.3.
					_saveManager.saveData.statsPermanents.spellPower = (float)Math.Round(_saveManager.saveData.statsPermanents.spellPower, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.spellPower > maxStat)
						_saveManager.saveData.statsPermanents.spellPower = maxStat;

					break;
				case StatType.AttackDamage:
					_saveManager.saveData.statsPermanents.attackDamage += (int)skillUpgrade;

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.attackDamage > maxStat)
						_saveManager.saveData.statsPermanents.attackDamage = (int)maxStat;

					break;
				case StatType.AttackSpeed:
					_saveManager.saveData.statsPermanents.attackSpeed += skillUpgrade;
					_saveManager.saveData.statsPermanents.attackSpeed = (float)Math.Round(_saveManager.saveData.statsPermanents.attackSpeed, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.attackSpeed > maxStat)
						_saveManager.saveData.statsPermanents.attackSpeed = maxStat;

					break;
				case StatType.CriticalChance:
					_saveManager.saveData.statsPermanents.criticalChance += skillUpgrade;
					_saveManager.saveData.statsPermanents.criticalChance = (float)Math.Round(_saveManager.saveData.statsPermanents.criticalChance, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.criticalChance > maxStat)
						_saveManager.saveData.statsPermanents.criticalChance = maxStat;

					break;
				case StatType.CriticalDamage:
					_saveManager.saveData.statsPermanents.criticalDamage += skillUpgrade;
					_saveManager.saveData.statsPermanents.criticalDamage = (float)Math.Round(_saveManager.saveData.statsPermanents.criticalDamage, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.criticalDamage > maxStat)
						_saveManager.saveData.statsPermanents.criticalDamage = maxStat;

					break;
				case StatType.GoldEarnings:
					_saveManager.saveData.statsPermanents.goldEarnings += skillUpgrade;
					_saveManager.saveData.statsPermanents.goldEarnings = (float)Math.Round( _saveManager.saveData.statsPermanents.goldEarnings , 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.goldEarnings > maxStat)
						_saveManager.saveData.statsPermanents.goldEarnings = maxStat;

					break;
				case StatType.PotionsUpgrade:
					_saveManager.saveData.statsPermanents.potionsUpgrade += skillUpgrade;
					_saveManager.saveData.statsPermanents.potionsUpgrade = (float)Math.Round(_saveManager.saveData.statsPermanents.potionsUpgrade, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.potionsUpgrade > maxStat)
						_saveManager.saveData.statsPermanents.potionsUpgrade = maxStat;

					break;
				case StatType.InvulnerabilityTime:
					_saveManager.saveData.statsPermanents.invulnerabilityTime += skillUpgrade;
					_saveManager.saveData.statsPermanents.invulnerabilityTime = (float)Math.Round(_saveManager.saveData.statsPermanents.invulnerabilityTime, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.invulnerabilityTime > maxStat)
						_saveManager.saveData.statsPermanents.invulnerabilityTime = maxStat;

					break;
				case StatType.ManaCost:
					// Here maxStat is a floor: with manaCost 1.0, skillUpgrade -0.125 and maxStat
					// 0.5, the cost goes 0.875, 0.75, 0.625, 0.5 and then stays at 0.5; three
					// decimals keep steps like 0.125 exact.
					_saveManager.saveData.statsPermanents.manaCost += skillUpgrade;

					//OJO HACE FALTA DECIMALES PARA BAJAR EL COSTE A 0.5
					_saveManager.saveData.statsPermanents.manaCost = (float)Math.Round(_saveManager.saveData.statsPermanents.manaCost, 3);

					//Control por si pasa del minimo
					if (_saveManager.saveData.statsPermanents.manaCost < maxStat)
						_saveManager.saveData.statsPermanents.manaCost = maxStat;

					break;
				case StatType.EntryCost:
					// EntryCost is also clamped from below by maxStat, after rounding to two
					// decimals.
					_saveManager.saveData.statsPermanents.entryCost += skillUpgrade;
					_saveManager.saveData.statsPermanents.entryCost = (float)Math.Round(_saveManager.saveData.statsPermanents.entryCost, 2);

					//Control por si pasa del minimo
					if (_saveManager.saveData.statsPermanents.entryCost < maxStat)
						_saveManager.saveData.statsPermanents.entryCost = maxStat;

					break;
				case StatType.ResurrectionChance:
					_saveManager.saveData.statsPermanents.resurrectionChance += skillUpgrade;
					_saveManager.saveData.statsPermanents.resurrectionChance = (float)Math.Round(_saveManager.saveData.statsPermanents.resurrectionChance, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.resurrectionChance > maxStat)
						_saveManager.saveData.statsPermanents.resurrectionChance = maxStat;

					break;
				case StatType.DropChance:
					_saveManager.saveData.statsPermanents.dropChance += skillUpgrade;
					_saveManager.saveData.statsPermanents.dropChance = (float)Math.Round(_saveManager.saveData.statsPermanents.dropChance, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.dropChance > maxStat)
						_saveManager.saveData.statsPermanents.dropChance = maxStat;

					break;
				case StatType.MovementSpeed:
					_saveManager.saveData.statsPermanents.movementSpeed += skillUpgrade;
					_saveManager.saveData.statsPermanents.movementSpeed = (float)Math.Round(_saveManager.saveData.statsPermanents.movementSpeed, 2);

					//Control por si pasa del maximo
					if (_saveManager.saveData.statsPermanents.movementSpeed > maxStat)
						_saveManager.saveData.statsPermanents.movementSpeed = maxStat;

					break;
				default:
					break;
			}

			Singleton<SaveManager>.Instance.SaveLocal(); //Guardamos todo

			//Si era el nivel max abrimos la info
			if(_statData.actualLevel == maxLevels)
			{
				SemiSingleton<UIMenuManager>.Instance.OpenInfoUpgrade();
			}
		}
		
	}

	public void UpdateCost()
	{
		// Cost grows with this stat's level and with total player upgrades: initialCost 100,
		// costPerLevel 50, actualLevel 2, costPerPlayerLevel 20 and player level 4 give 100 + 100
		// + 60 = 260.
		_statData.actualCost = initialCost + (costPerLevel * _statData.actualLevel) + (costPerPlayerLevel * (_saveManager.saveData.statsPermanents.level-1));
		
		//Lo actualizamos en el Data y lo guardamos
		_saveManager.saveData.statsData[(int)statType].actualCost = _statData.actualCost;
		Singleton<SaveManager>.Instance.SaveLocal();
	}

	//Getters y setters
	public int GetActualLevel()
	{
		return _statData.actualLevel;
	}
	/// <summary>
	/// Writes the level through with no range check and saves at once.
	/// </summary>
	public void SetActualLevel(int level)
	{
		_statData.actualLevel = level;

		//Lo actualizamos en el Data y lo guardamos
		_saveManager.saveData.statsData[(int)statType].actualLevel = _statData.actualLevel;
		Singleton<SaveManager>.Instance.SaveLocal();
	}

	public bool GetUnlocked()
	{
		return _statData.unlocked;
	}
	public void SetUnlocked(bool value)
	{
		_statData.unlocked = value;

		//Lo actualizamos en el Data y lo guardamos
		_saveManager.saveData.statsData[(int)statType].unlocked = _statData.unlocked;
		Singleton<SaveManager>.Instance.SaveLocal();
	}
	/// <summary>
	/// Changes only the in-memory flag, for use after FakeInit, where nothing is saved.
	/// </summary>
	public void FakeSetUnlocked(bool value)
	{
		_statData.unlocked = value;
	}

	public int GetActualCost()
	{
		return _statData.actualCost;
	}

	public int GetActualGemsCost()
	{
		// Converts the coin cost to gems, rounding down, with a minimum of one gem: a cost of 260
		// with coinsForGem 100 gives 2, and a cost of 50 gives 0, which is raised to 1.
		int gemsCost = (Mathf.FloorToInt(_statData.actualCost / Singleton<GameManager>.Instance.coinsForGem));
		if (gemsCost < 1) gemsCost = 1;

		return gemsCost;
	}
}
