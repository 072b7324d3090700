/*
 * Keeps the player's consumable counters and per-type upgrade levels, reading them through
 * ObscuredPrefs and writing them back through SaveManager under the same keys. Each level is
 * turned into a gameplay value by indexing a per-level table set on the asset. LoadStatistics or
 * ResetForDailyChallenge must run before anything else. Both build the two dictionaries that map
 * each UpgradeButtonType to its table and its current level, and most getters, SaveStatistics and
 * GetIntSavedDatas index those dictionaries. The Add methods and SetLevel change state and then
 * save at once, except while daily-challenge mode has switched saving off.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One row of an upgrade table. A row's index in its list is the upgrade level it describes, so
/// level 0 is the first row and the highest level is Count - 1.
/// </summary>
[System.Serializable]
public class UpgradeInfo
{
    public UpgradeButtonType Type;
    /// <summary>
    /// The value the level getters return for this level, for example a capacity, a multiplier or a
    /// duration.
    /// </summary>
    public float data;
    public int Cost;
    /// <summary>
    /// Only the level-0 row's flag is read, by GetLockedUpgradeLevel. When it is set and the
    /// current level is 0, the upgrade reports an unlocked maximum of 0.
    /// </summary>
    public bool LockLevelZero;
}

/// <summary>
/// Asset holding the level tables, plus runtime state that exists only after LoadStatistics or
/// ResetForDailyChallenge has built the level and table dictionaries.
/// </summary>
[CreateAssetMenuAttribute(fileName = "PlayerStatistique", menuName = "ScriptableObjects/PlayerStatistique", order = 1)]
public class PlayerStatistique : ScriptableObject
{
    /// <summary>
    /// NonSerialized keeps gold and punch count out of the asset's serialized data. The other
    /// counters below are only hidden in the inspector, so Unity still serializes them.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public int CurrentGold;
    [System.NonSerialized]
    [HideInInspector]
    public int CurrentPunchingLevel;
    /// <summary>
    /// Consumable counters that SaveStatistics writes. The Add methods clamp these at 0.
    /// </summary>
    [HideInInspector]
    public int CurrenShield;
    [HideInInspector]
    public int CurrentFuelBonus;
    [HideInInspector]
    public int CurrentCashMachin;
    [HideInInspector]
    public int CurrentEnergyDrink;
    [HideInInspector]
    public int CurrentRevive;

    /// <summary>
    /// Per-level tables for each upgrade type. Every level stored for a type must be a valid index
    /// into its list, or the getters throw ArgumentOutOfRangeException.
    /// </summary>
    [Header("Bonus")]
    public List<UpgradeInfo> CashMachinMulPerLevel;
    public List<UpgradeInfo> EnergyDrinkPerLevel;
    public List<UpgradeInfo> ShieldPerLevel;
    public List<UpgradeInfo> FuelBoostPerLevel;
    public List<UpgradeInfo> RevivePerLevel;

    [Header("Reactor")]
    public List<UpgradeInfo> ReactorPerLevel;
    public List<UpgradeInfo> ReactorAmpliPerLevel;

    [Header("Bottle")]
    public List<UpgradeInfo> BottlePerLevel;

    [Header("PwerUps")]
    public List<UpgradeInfo> MagnetorPerLevel;
    public List<UpgradeInfo> EclatorPerLevel;
    public List<UpgradeInfo> DestructorPerLevel;
    public List<UpgradeInfo> PropulsorPerLevel;
    public List<UpgradeInfo> MeteorPerLevel;
    public List<UpgradeInfo> EsquivPerLevel;
    public List<UpgradeInfo> InvadorPerLevel;

    [Header("Fuel")]
    public List<UpgradeInfo> FuelTankerPerLevel;
    public List<UpgradeInfo> FuelStarterPerLevel;
    public List<UpgradeInfo> FuelAmplificatorPerLevel;

    [Header("Jump")]
    public List<UpgradeInfo> StartJumpPerLevel;
    public List<UpgradeInfo> PunchingPerLevel;

    /// <summary>
    /// Maps each upgrade type to its table. It is rebuilt with Add, so it must start from a fresh
    /// dictionary each time, because Add throws on a duplicate key.
    /// </summary>
    private Dictionary<UpgradeButtonType, List<UpgradeInfo>> m_typeToInfo;
    /// <summary>
    /// Current level per upgrade type. Any key missing here makes the indexers in the getters and
    /// SaveStatistics throw KeyNotFoundException.
    /// </summary>
    private Dictionary<UpgradeButtonType, int> m_typeToLevel;
    /// <summary>
    /// Gates SaveStatistics and SetBestRun. ResetForDailyChallenge clears it and LoadStatistics
    /// sets it again.
    /// </summary>
    private bool m_canSaveStats = true;

    /// <summary>
    /// Puts the asset into a no-save mode with fixed levels. Gold, drink and revive counts come
    /// from storage, and the other counters are zeroed. It registers the same upgrade types as
    /// LoadStatistics, so every later lookup still finds its key.
    /// </summary>
    public void ResetForDailyChallenge()
    {
        m_canSaveStats = false;

        CurrentGold = ObscuredPrefs.GetInt("Gold", 0);

        CurrentPunchingLevel = 0;
        CurrenShield = 0;
        CurrentFuelBonus = 0;
        CurrentCashMachin = 0;
        CurrentEnergyDrink = ObscuredPrefs.GetInt("Drink", 0);
        CurrentRevive = ObscuredPrefs.GetInt("Revive", 0);

        // A new dictionary is required here because the Add calls below would throw if this method
        // or LoadStatistics had already filled the old one.
        m_typeToInfo = new Dictionary<UpgradeButtonType, List<UpgradeInfo>>();
        m_typeToInfo.Add(UpgradeButtonType.REACTOR, ReactorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.REACTOR_AMPLI, ReactorAmpliPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.BOTTLE, BottlePerLevel);
        m_typeToInfo.Add(UpgradeButtonType.MAGNETOR, MagnetorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.ECLATOR, EclatorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.DESTRUCTOR, DestructorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.PROPULSOR, PropulsorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.METEOR, MeteorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.ESQUIVATOR, EsquivPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.INVADOR, InvadorPerLevel);

        // Fixed levels for this mode: reactor 1, fuel tanker 1, reactor amplifier at its table
        // maximum, and every other type at 0.
        m_typeToLevel = new Dictionary<UpgradeButtonType, int>();
        m_typeToLevel.Add(UpgradeButtonType.REACTOR, 1);
        // This takes the top row of the amplifier table. For example, a five-row table gives level
        // 4.
        m_typeToLevel.Add(UpgradeButtonType.REACTOR_AMPLI, ReactorAmpliPerLevel.Count - 1);
        m_typeToLevel.Add(UpgradeButtonType.BOTTLE, 0);
        m_typeToLevel.Add(UpgradeButtonType.MAGNETOR, 0);
        m_typeToLevel.Add(UpgradeButtonType.ECLATOR, 0);
        m_typeToLevel.Add(UpgradeButtonType.DESTRUCTOR, 0);
        m_typeToLevel.Add(UpgradeButtonType.PROPULSOR, 0);
        m_typeToLevel.Add(UpgradeButtonType.METEOR, 0);
        m_typeToLevel.Add(UpgradeButtonType.ESQUIVATOR, 0);
        m_typeToLevel.Add(UpgradeButtonType.INVADOR, 0);

        m_typeToInfo.Add(UpgradeButtonType.BONUS_CASH, CashMachinMulPerLevel);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_CASH, 0);
        m_typeToInfo.Add(UpgradeButtonType.BONUS_DRINK, EnergyDrinkPerLevel);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_DRINK, 0);
        m_typeToInfo.Add(UpgradeButtonType.BONUS_REVIVE, RevivePerLevel);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_REVIVE, 0);
        m_typeToInfo.Add(UpgradeButtonType.BONUS_SHIELD, ShieldPerLevel);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_SHIELD, 0);
        m_typeToInfo.Add(UpgradeButtonType.BONUS_FUEL, FuelBoostPerLevel);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_FUEL, 0);

        m_typeToInfo.Add(UpgradeButtonType.FUEL_TANKER, FuelTankerPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.FUEL_START, FuelStarterPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.FUEL_AMPLI, FuelAmplificatorPerLevel);
        m_typeToLevel.Add(UpgradeButtonType.FUEL_TANKER, 1);
        m_typeToLevel.Add(UpgradeButtonType.FUEL_START, 0);
        m_typeToLevel.Add(UpgradeButtonType.FUEL_AMPLI, 0);

        m_typeToInfo.Add(UpgradeButtonType.STARTJUMP, StartJumpPerLevel);
        m_typeToLevel.Add(UpgradeButtonType.STARTJUMP, 0);
        m_typeToInfo.Add(UpgradeButtonType.PUNCHING_LEVEL, PunchingPerLevel);
        m_typeToLevel.Add(UpgradeButtonType.PUNCHING_LEVEL, 0);
    }

    /// <summary>
    /// Restores the counters and every upgrade level from ObscuredPrefs, rebuilds both dictionaries
    /// and re-enables saving. The keys read here match the ones SaveStatistics writes.
    /// </summary>
    public void LoadStatistics()
    {
        m_canSaveStats = true;
        CurrentGold = ObscuredPrefs.GetInt("Gold", 0);
        CurrentPunchingLevel = ObscuredPrefs.GetInt("Punch", 0);

        CurrenShield = ObscuredPrefs.GetInt("Shield", 0);
        CurrentFuelBonus = ObscuredPrefs.GetInt("FuelBonus", 0);
        CurrentCashMachin = ObscuredPrefs.GetInt("Cash", 0);
        CurrentEnergyDrink = ObscuredPrefs.GetInt("Drink", 0);
        CurrentRevive = ObscuredPrefs.GetInt("Revive", 0);

        int reactorLevel = ObscuredPrefs.GetInt("ReactorLevel", 0);
        int reactorAmpliLevel = ObscuredPrefs.GetInt("ReactorAmpliLevel", 0);
        int bottleLevel = ObscuredPrefs.GetInt("BottleLevel", 0);
        // The power-up levels are read with the single-argument GetInt, with no default passed,
        // unlike the other keys above.
        int magnetorLevel = ObscuredPrefs.GetInt("MAGNETOR");
        int destructorLevel = ObscuredPrefs.GetInt("DESTRUCTOR");
        int propulsorLevel = ObscuredPrefs.GetInt("PROPULSOR");
        int meteorLevel = ObscuredPrefs.GetInt("METEOR");
        int esquivatorLevel = ObscuredPrefs.GetInt("ESQUIVATOR");
        int eclatorLevel = ObscuredPrefs.GetInt("ECLATOR");
        int invadorLevel = ObscuredPrefs.GetInt("INVADOR");

        // The dictionaries are rebuilt from scratch so that a repeated call, for example from
        // SetLevel, does not hit duplicate-key exceptions from Add.
        m_typeToInfo = new Dictionary<UpgradeButtonType, List<UpgradeInfo>>();
        m_typeToInfo.Add(UpgradeButtonType.REACTOR, ReactorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.REACTOR_AMPLI, ReactorAmpliPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.BOTTLE, BottlePerLevel);
        m_typeToInfo.Add(UpgradeButtonType.MAGNETOR, MagnetorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.ECLATOR, EclatorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.DESTRUCTOR, DestructorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.PROPULSOR, PropulsorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.METEOR, MeteorPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.ESQUIVATOR, EsquivPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.INVADOR, InvadorPerLevel);

        m_typeToLevel = new Dictionary<UpgradeButtonType, int>();
        m_typeToLevel.Add(UpgradeButtonType.REACTOR, reactorLevel);
        m_typeToLevel.Add(UpgradeButtonType.REACTOR_AMPLI, reactorAmpliLevel);
        m_typeToLevel.Add(UpgradeButtonType.BOTTLE, bottleLevel);
        m_typeToLevel.Add(UpgradeButtonType.MAGNETOR, magnetorLevel);
        m_typeToLevel.Add(UpgradeButtonType.DESTRUCTOR, destructorLevel);
        m_typeToLevel.Add(UpgradeButtonType.PROPULSOR, propulsorLevel);
        m_typeToLevel.Add(UpgradeButtonType.METEOR, meteorLevel);
        m_typeToLevel.Add(UpgradeButtonType.ESQUIVATOR, esquivatorLevel);
        m_typeToLevel.Add(UpgradeButtonType.ECLATOR, eclatorLevel);
        m_typeToLevel.Add(UpgradeButtonType.INVADOR, invadorLevel);

        // These helpers use Add on the dictionaries created above, so they can only run after
        // those two assignments.
        LoadFuel();
        LoadStart();
        LoadBonus();
    }

    /// <summary>
    /// Registers the five bonus tables and reads their saved levels.
    /// </summary>
    void LoadBonus()
    {
        m_typeToInfo.Add(UpgradeButtonType.BONUS_CASH, CashMachinMulPerLevel);
        int cashLevel = ObscuredPrefs.GetInt("CashMachineLevel", 0);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_CASH, cashLevel);

        m_typeToInfo.Add(UpgradeButtonType.BONUS_DRINK, EnergyDrinkPerLevel);
        int drinkLevel = ObscuredPrefs.GetInt("DrinkLevel", 0);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_DRINK, drinkLevel);

        m_typeToInfo.Add(UpgradeButtonType.BONUS_REVIVE, RevivePerLevel);
        int reviveLevel = ObscuredPrefs.GetInt("ReviveLevel", 0);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_REVIVE, reviveLevel);

        m_typeToInfo.Add(UpgradeButtonType.BONUS_SHIELD, ShieldPerLevel);
        int shieldLevel = ObscuredPrefs.GetInt("ShieldLevel", 0);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_SHIELD, shieldLevel);

        m_typeToInfo.Add(UpgradeButtonType.BONUS_FUEL, FuelBoostPerLevel);
        int fuelLevel = ObscuredPrefs.GetInt("BonusFuelLevel", 0);
        m_typeToLevel.Add(UpgradeButtonType.BONUS_FUEL, fuelLevel);
    }

    /// <summary>
    /// Registers the start-jump and punching tables with their saved levels. The PunchingLevel key
    /// is separate from the Punch counter read in LoadStatistics.
    /// </summary>
    void LoadStart()
    {
        m_typeToInfo.Add(UpgradeButtonType.STARTJUMP, StartJumpPerLevel);
        int startJumpLevel = ObscuredPrefs.GetInt("StartJump", 0);
        m_typeToLevel.Add(UpgradeButtonType.STARTJUMP, startJumpLevel);

        m_typeToInfo.Add(UpgradeButtonType.PUNCHING_LEVEL, PunchingPerLevel);
        int punchingLevel = ObscuredPrefs.GetInt("PunchingLevel", 0);
        m_typeToLevel.Add(UpgradeButtonType.PUNCHING_LEVEL, punchingLevel);
    }

    /// <summary>
    /// Registers the three fuel tables and reads their saved levels.
    /// </summary>
    void LoadFuel()
    {
        m_typeToInfo.Add(UpgradeButtonType.FUEL_TANKER, FuelTankerPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.FUEL_START, FuelStarterPerLevel);
        m_typeToInfo.Add(UpgradeButtonType.FUEL_AMPLI, FuelAmplificatorPerLevel);

        int tankerLevel = ObscuredPrefs.GetInt("TankerLevel", 0);
        int fuelStartLevel = ObscuredPrefs.GetInt("StartFuelLevel", 0);
        int fuelAmpliLevel = ObscuredPrefs.GetInt("AmpliFuelLevel", 0);

        m_typeToLevel.Add(UpgradeButtonType.FUEL_TANKER, tankerLevel);
        m_typeToLevel.Add(UpgradeButtonType.FUEL_START, fuelStartLevel);
        m_typeToLevel.Add(UpgradeButtonType.FUEL_AMPLI, fuelAmpliLevel);
    }

    /// <summary>
    /// Writes every counter and every dictionary level under its storage key. It throws
    /// KeyNotFoundException if called before the dictionaries are built.
    /// </summary>
    public void SaveStatistics()
    {
        // In daily-challenge mode nothing is persisted, so the fixed levels and zeroed counters
        // never overwrite the stored ones.
        if(!m_canSaveStats) { return; }

        SaveManager.SetInt("Shield", CurrenShield);
        SaveManager.SetInt("FuelBonus", CurrentFuelBonus);
        SaveManager.SetInt("Cash", CurrentCashMachin);
        SaveManager.SetInt("Drink", CurrentEnergyDrink);
        SaveManager.SetInt("Revive", CurrentRevive);
        SaveManager.SetInt("Gold", CurrentGold);
        SaveManager.SetInt("Punch", CurrentPunchingLevel);
        SaveManager.SetInt("ReactorLevel", m_typeToLevel[UpgradeButtonType.REACTOR]);
        SaveManager.SetInt("ReactorAmpliLevel", m_typeToLevel[UpgradeButtonType.REACTOR_AMPLI]);
        SaveManager.SetInt("BottleLevel", m_typeToLevel[UpgradeButtonType.BOTTLE]);
        SaveManager.SetInt("TankerLevel", m_typeToLevel[UpgradeButtonType.FUEL_TANKER]);
        SaveManager.SetInt("StartFuelLevel", m_typeToLevel[UpgradeButtonType.FUEL_START]);
        SaveManager.SetInt("AmpliFuelLevel", m_typeToLevel[UpgradeButtonType.FUEL_AMPLI]);
        SaveManager.SetInt("StartJump", m_typeToLevel[UpgradeButtonType.STARTJUMP]);
        SaveManager.SetInt("PunchingLevel", m_typeToLevel[UpgradeButtonType.PUNCHING_LEVEL]);
        SaveManager.SetInt("CashMachineLevel", m_typeToLevel[UpgradeButtonType.BONUS_CASH]);
        SaveManager.SetInt("ReviveLevel", m_typeToLevel[UpgradeButtonType.BONUS_REVIVE]);
        SaveManager.SetInt("DrinkLevel", m_typeToLevel[UpgradeButtonType.BONUS_DRINK]);
        SaveManager.SetInt("ShieldLevel", m_typeToLevel[UpgradeButtonType.BONUS_SHIELD]);
        SaveManager.SetInt("BonusFuelLevel", m_typeToLevel[UpgradeButtonType.BONUS_FUEL]);

        SaveManager.SetInt("MAGNETOR", m_typeToLevel[UpgradeButtonType.MAGNETOR]);
        SaveManager.SetInt("DESTRUCTOR", m_typeToLevel[UpgradeButtonType.DESTRUCTOR]);
        SaveManager.SetInt("PROPULSOR", m_typeToLevel[UpgradeButtonType.PROPULSOR]);
        SaveManager.SetInt("METEOR", m_typeToLevel[UpgradeButtonType.METEOR]);
        SaveManager.SetInt("ESQUIVATOR", m_typeToLevel[UpgradeButtonType.ESQUIVATOR]);
        SaveManager.SetInt("ECLATOR", m_typeToLevel[UpgradeButtonType.ECLATOR]);
        SaveManager.SetInt("INVADOR", m_typeToLevel[UpgradeButtonType.INVADOR]);
    }

    /// <summary>
    /// Builds one string of the counters and levels, each labelled with its storage key. It needs
    /// the dictionaries to be built first.
    /// </summary>
    public string GetIntSavedDatas()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("[Shield:" + CurrenShield + "]");
        builder.Append("[FuelBonus:" + CurrentFuelBonus);
        builder.Append("[Cash:" + CurrentCashMachin);
        builder.Append("[Drink:" + CurrentEnergyDrink);
        builder.Append("[Revive:" + CurrentRevive);
        builder.Append("[Gold:" + CurrentGold);
        builder.Append("[Punch:" + CurrentPunchingLevel);
        builder.Append("[ReactorLevel:" + m_typeToLevel[UpgradeButtonType.REACTOR]);
        builder.Append("[ReactorAmpliLevel:" + m_typeToLevel[UpgradeButtonType.REACTOR_AMPLI]);
        builder.Append("[BottleLevel:" + m_typeToLevel[UpgradeButtonType.BOTTLE]);
        builder.Append("[TankerLevel:" + m_typeToLevel[UpgradeButtonType.FUEL_TANKER]);
        builder.Append("[StartFuelLevel:" + m_typeToLevel[UpgradeButtonType.FUEL_START]);
        builder.Append("[AmpliFuelLevel:" + m_typeToLevel[UpgradeButtonType.FUEL_AMPLI]);
        builder.Append("[StartJump:" + m_typeToLevel[UpgradeButtonType.STARTJUMP]);
        builder.Append("[PunchingLevel:" + m_typeToLevel[UpgradeButtonType.PUNCHING_LEVEL]);
        builder.Append("[CashMachineLevel:" + m_typeToLevel[UpgradeButtonType.BONUS_CASH]);
        builder.Append("[ReviveLevel:" + m_typeToLevel[UpgradeButtonType.BONUS_REVIVE]);
        builder.Append("[DrinkLevel:" + m_typeToLevel[UpgradeButtonType.BONUS_DRINK]);
        builder.Append("[ShieldLevel:" + m_typeToLevel[UpgradeButtonType.BONUS_SHIELD]);
        builder.Append("[BonusFuelLevel:" + m_typeToLevel[UpgradeButtonType.BONUS_FUEL]);

        builder.Append("MAGNETOR:" + m_typeToLevel[UpgradeButtonType.MAGNETOR]);
        builder.Append("DESTRUCTOR:" + m_typeToLevel[UpgradeButtonType.DESTRUCTOR]);
        builder.Append("PROPULSOR:" + m_typeToLevel[UpgradeButtonType.PROPULSOR]);
        builder.Append("METEOR:" + m_typeToLevel[UpgradeButtonType.METEOR]);
        builder.Append("ESQUIVATOR:" + m_typeToLevel[UpgradeButtonType.ESQUIVATOR]);

        return builder.ToString();
    }

    /// <summary>
    /// Returns a fixed 1 at index 0, followed by the magnetor, destructor, propulsor, meteor and
    /// esquivator levels in that order. The trailing comment in GetPowerCount calls the index-0
    /// entry the reactor.
    /// </summary>
    public List<int> GetPowerUpLevel()
    {
        return new List<int>() { 1, 
            m_typeToLevel[UpgradeButtonType.MAGNETOR],
            m_typeToLevel[UpgradeButtonType.DESTRUCTOR],
            m_typeToLevel[UpgradeButtonType.PROPULSOR],
            m_typeToLevel[UpgradeButtonType.METEOR],
            m_typeToLevel[UpgradeButtonType.ESQUIVATOR]
        };
    }

    /// <summary>
    /// Adds one PowerUpType for each of these five power-ups whose level is above 0, keeping this
    /// fixed order.
    /// </summary>
    public List<PowerUpType> GetAvailablePowerUP()
    {
        List<PowerUpType> powerUPS = new List<PowerUpType>();
        if(m_typeToLevel[UpgradeButtonType.MAGNETOR] > 0) { powerUPS.Add(PowerUpType.Magnetor); }
        if (m_typeToLevel[UpgradeButtonType.DESTRUCTOR] > 0) { powerUPS.Add(PowerUpType.Destructor); }
        if (m_typeToLevel[UpgradeButtonType.PROPULSOR] > 0) { powerUPS.Add(PowerUpType.Propulsor); }
        if (m_typeToLevel[UpgradeButtonType.METEOR] > 0) { powerUPS.Add(PowerUpType.Meteor); }
        if (m_typeToLevel[UpgradeButtonType.ESQUIVATOR] > 0) { powerUPS.Add(PowerUpType.esquivator); }

        return powerUPS;
    }

    public bool HasMagnetor()
    {
        // Index 1 is the magnetor level, because index 0 is the fixed entry.
        return GetPowerUpLevel()[1] > 0;
    }

    /// <summary>
    /// Reports whether the fuel tanker has been bought past level 0.
    /// </summary>
    public bool HasFirstUpgrade()
    {
        return m_typeToLevel[UpgradeButtonType.FUEL_TANKER] > 0;
    }

    public bool NeedStartJump()
    {
        // True when start jump is still at level 0 but can already be raised. That requires a best
        // wave of at least 1 and a start-jump table with more than one row.
        return m_typeToLevel[UpgradeButtonType.STARTJUMP] == 0 && GetLockedUpgradeLevel(UpgradeButtonType.STARTJUMP) > 0;
    }

    public int GetPowerCount()
    {
        int count = 0;
        foreach(int i in GetPowerUpLevel())
        {
            count += i > 0 ? 1 : 0;
        }
        // The fixed index-0 entry of 1 always counts, so it is subtracted. For example, magnetor
        // 2, meteor 1 and the rest 0 counts 3 entries, which gives 2.
        return count - 1; // - Reactor
    }

    public float GetPowerUpDuration(BasePowerUP powerUp)
    {
        UpgradeButtonType type = PlanetTools.PowerUpToUpgrade(powerUp.PowerType);
        // PlanetTools maps the power-up's type to an upgrade type, then that type's table is
        // indexed by its current level. For example, level 2 returns the data of row 2.
        return m_typeToInfo[type][m_typeToLevel[type]].data;
    }

    /// <summary>
    /// Unlike the other Add methods, gold is not clamped at 0. Every Add method saves immediately,
    /// which does nothing in daily-challenge mode.
    /// </summary>
    public void AddGold(int gold)
    {
        CurrentGold += gold;
        SaveStatistics();
    }
    /// <summary>
    /// Negative amounts consume charges, and the count stops at 0. For example, a shield count of 1
    /// plus -3 becomes 0.
    /// </summary>
    public void AddShield(int shield)
    {
        CurrenShield = Mathf.Max(0, CurrenShield + shield);
        SaveStatistics();
    }
    public void AddCashMachin(int machin)
    {
        CurrentCashMachin = Mathf.Max(0, CurrentCashMachin + machin);
        SaveStatistics();
    }
    public void AddFuelBonus(int count)
    {
        CurrentFuelBonus = Mathf.Max(0, CurrentFuelBonus + count);
        SaveStatistics();
    }
    public void AddEnergyDrink(int drink)
    {
        CurrentEnergyDrink = Mathf.Max(0, CurrentEnergyDrink + drink);
        SaveStatistics();
    }
    public void Addrevive(int revive)
    {
        CurrentRevive = Mathf.Max(0, CurrentRevive + revive);
        SaveStatistics();
    }

    /// <summary>
    /// Stores progression only when it beats the stored best and saving is enabled. For example, a
    /// stored 0.4 and a progression of 0.6 writes 0.6, while 0.3 writes nothing.
    /// </summary>
    public void SetBestRun(float progression)
    {
        if(ObscuredPrefs.GetFloat("BestRun", 0) < progression)
        {
            if (m_canSaveStats)
            {
                SaveManager.SetFloat("BestRun", progression);
            }
        }
    }

    //UPGRADE -----------------------------------
    //Upgrade shop
    public float GetReactorCharge()
    {
        // Each getter below returns the data of its table row at the current level, so the level
        // must lie between 0 and Count - 1.
        return ReactorPerLevel[m_typeToLevel[UpgradeButtonType.REACTOR]].data;
    }

    public float GetReactorAmpli()
    {
        return ReactorAmpliPerLevel[m_typeToLevel[UpgradeButtonType.REACTOR_AMPLI]].data;
    }

    public float GetBottleCapacity()
    {
        return BottlePerLevel[m_typeToLevel[UpgradeButtonType.BOTTLE]].data;
    }

    public float GetFuelTankerCapacity()
    {
        float value = FuelTankerPerLevel[m_typeToLevel[UpgradeButtonType.FUEL_TANKER]].data;
        // The fuel-bonus value is added on top of the tank row. For example, tank data 100 with a
        // fuel bonus charge held and bonus data 20 gives 120. With no charges it stays 100.
        value += GetBonusFuelLevel();

        return value;
    }

    public float GetFuelStart()
    {
        return FuelStarterPerLevel[m_typeToLevel[UpgradeButtonType.FUEL_START]].data;
    }

    public float GetFuelAmplificator()
    {
        return FuelAmplificatorPerLevel[m_typeToLevel[UpgradeButtonType.FUEL_AMPLI]].data;
    }

    public float GetStartJumpData()
    {
        // A constant 0.5 is added to the table value. For example, row data 1.0 returns 1.5.
        return StartJumpPerLevel[m_typeToLevel[UpgradeButtonType.STARTJUMP]].data + 0.5f;
    }

    public float GetCurrentCash()
    {
        // With no cash machine charges this returns 1.0 whatever the cash level is. The table is
        // only used while at least one charge is held.
        if(CurrentCashMachin == 0) { return 1.0f; }
        return CashMachinMulPerLevel[m_typeToLevel[UpgradeButtonType.BONUS_CASH]].data;
    }

    public float GetCurrentDrinkBonus()
    {
        // With no energy drinks held, the bonus is 0 regardless of the drink level.
        if (CurrentEnergyDrink == 0) { return 0.0f; }
        return EnergyDrinkPerLevel[m_typeToLevel[UpgradeButtonType.BONUS_DRINK]].data;
    }

    public float GetReviveLevel()
    {
        return RevivePerLevel[m_typeToLevel[UpgradeButtonType.BONUS_REVIVE]].data;
    }

    public float GetCurrentShieldLevel()
    {
        return ShieldPerLevel[m_typeToLevel[UpgradeButtonType.BONUS_SHIELD]].data;
    }

    public float GetBonusFuelLevel()
    {
        // This returns 0 while no fuel bonus charges are held, which also removes the bonus from
        // GetFuelTankerCapacity.
        if(CurrentFuelBonus == 0) { return 0.0f; }
        return FuelBoostPerLevel[m_typeToLevel[UpgradeButtonType.BONUS_FUEL]].data;
    }

    public float GetPunchingCoin()
    {
        return PunchingPerLevel[m_typeToLevel[UpgradeButtonType.PUNCHING_LEVEL]].data;
    }

    public void SetLevel(UpgradeButtonType type, int i)
    {
        m_typeToLevel[type] = i;
        // The save must come before the reload. LoadStatistics rebuilds the levels from storage,
        // so reloading first would discard the new level. The reload also turns saving back on.
        SaveStatistics();
        LoadStatistics();
    }

    public int GetUpgradeLevel(UpgradeButtonType type)
    {
        return m_typeToLevel[type];
    }

    public int GetLockedUpgradeLevel(UpgradeButtonType type)
    {
        // Start jump and punching unlock with progress. The cap is the best wave, limited to the
        // table maximum. For example, a best wave of 3 with a six-row table gives 3.
        if(type == UpgradeButtonType.STARTJUMP || type == UpgradeButtonType.PUNCHING_LEVEL) { return Mathf.Min(ObscuredPrefs.GetInt("BestWave"), GetMaxUpgradeLevel(type)); }

        // Only the level-0 row's lock flag matters. An empty table would throw here.
        UpgradeInfo info = GetUpgradesInfo(type)[0];
        if (info.LockLevelZero)
        {
            int upgradeLevel = GetUpgradeLevel(type);
            if (upgradeLevel == 0) { return 0; }
        }

        // Otherwise every level in the table is open. For example, a four-row table returns 3.
        return GetMaxUpgradeLevel(type);
    }

    /// <summary>
    /// This is the highest valid index into the type's table.
    /// </summary>
    public int GetMaxUpgradeLevel(UpgradeButtonType type)
    {
        return m_typeToInfo[type].Count - 1;
    }

    public List<UpgradeInfo> GetUpgradesInfo(UpgradeButtonType type)
    {
        return m_typeToInfo[type];
    }

    /// <summary>
    /// Waves above 8 are ignored entirely, so they neither report achievements nor update the
    /// stored best.
    /// </summary>
    public void SetBestWave(int wave)
    {
        if(wave > 8) { return; }

        // Each threshold reached reports its own achievement at 100. Wave 3, for example, reports
        // the first three.
        if (wave >= 1) { SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQAQ", 100); }
        if (wave >= 2) { SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQAw", 100); }
        if (wave >= 3) { SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQBA", 100); }
        if (wave >= 4) { SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQBQ", 100); }
        if (wave >= 5) { SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQBg", 100); }
        if (wave >= 6) { SocialManager.Instance.ReportAchievement("CgkIgdv5raUeEAIQBw", 100); }

        // The stored best never decreases, because the larger of the old and new wave is written.
        // Unlike SaveStatistics, this write does not check the saving flag.
        SaveManager.SetInt("BestWave", Mathf.Max(ObscuredPrefs.GetInt("BestWave"), wave));
    }

    /// <summary>
    /// Reads the stored best wave, defaulting to 0 when none is stored.
    /// </summary>
    public int GetBestWave()
    {
        return ObscuredPrefs.GetInt("BestWave", 0);
    }
}
