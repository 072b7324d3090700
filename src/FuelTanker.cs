/*
 * Tracks the run's fuel between 0 and MaxFuelCharge. OnLoadCharac sets the cap to tanker capacity
 * minus the bonus fuel level and empties the tank, and FirstJump adds the starting fuel. The first
 * Consume with a fuel bonus in stock raises the cap to full capacity and adds the bonus. Safe
 * blocks RemoveFuel until Consume or SetHyperjumpParameters clears it. Gains raise OnCollectFuel;
 * losses raise OnFuelChange.
 */
using UnityEngine;

[System.Serializable]
public class FuelTanker
{
    public delegate void FuelChangeAction(float fuelAmount);

    public GameObject BatteryPrefab;
    public GameObject DrinkPrefab;

    [HideInInspector]
    public bool Safe;

    public FuelChangeAction OnCollectFuel;
    public FuelChangeAction OnFuelChange;
    public System.Action OnConsumeDrink;

    public float CurrentFuelCharge { get; private set; }
    public float MaxFuelCharge { get; private set; }

    private bool m_drinkConsumed;
    private GameObject m_drink;

    public void OnLoadCharac(Player player, LevelState state)
    {
        // Example: capacity 100 and bonus level 20 give a cap of 80. The drink later raises it to
        // 100, making room for exactly the bonus.
        MaxFuelCharge = player.Charac.GetFuelTankerCapacity() - player.Charac.GetBonusFuelLevel();
        CurrentFuelCharge = 0;
        Safe = false;
        m_drinkConsumed = false;
    }

    // The run starts with the fuel of the FUEL_START upgrade.
    public void FirstJump(Player player)
    {
        AddFuel(player.Charac.GetFuelStart());
    }

    public void AddFuel(float amount)
    {
        // OnCollectFuel still fires when the tank was already full.
        CurrentFuelCharge = Mathf.Min(CurrentFuelCharge + amount, MaxFuelCharge);

        if (OnCollectFuel != null)
        {
            OnCollectFuel(CurrentFuelCharge);
        }
    }

    public void RemoveFuel(float amount)
    {
        // While Safe, nothing is removed and no event fires.
        if (Safe)
        {
            return;
        }

        CurrentFuelCharge = Mathf.Max(0, CurrentFuelCharge - amount);

        if (OnFuelChange != null)
        {
            OnFuelChange(CurrentFuelCharge);
        }
    }

    public void ModifyHyperJumpFuel(float amount)
    {
        // A zero amount goes through AddFuel.
        if (amount >= 0)
        {
            AddFuel(amount);
        }
        else
        {
            RemoveFuel(-amount);
        }
    }

    public void SetHyperjumpParameters()
    {
        Safe = false;

        if (OnFuelChange != null)
        {
            OnFuelChange(CurrentFuelCharge);
        }
    }

    // A fuel-consuming phase starts (ship, mega meteor): the first one of the run drinks a fuel bonus if there is one.
    public bool Consume(Player player)
    {
        Safe = false;

        // m_drinkConsumed limits the drink to once per run, until OnLoadCharac clears it. Safe is
        // cleared even when this returns false.
        if (m_drinkConsumed || player.Charac.CurrentFuelBonus <= 0)
        {
            return false;
        }

        m_drinkConsumed = true;
        float bonus = player.Charac.GetBonusFuelLevel();
        // The cap is raised before AddFuel, so the bonus is not clamped away.
        MaxFuelCharge = player.Charac.GetFuelTankerCapacity();

        if (OnConsumeDrink != null)
        {
            OnConsumeDrink();
        }

        player.Charac.AddFuelBonus(-1);
        m_drink = Object.Instantiate(DrinkPrefab, player.VisualRoot);
        AddFuel(bonus);
        return true;
    }

    public void DestroyDrink()
    {
        Object.Destroy(m_drink);
    }

    public void SpawnBattery(Player player, Vector3 position, Vector3 direction = default(Vector3))
    {
        if (direction == Vector3.zero)
        {
            // A random direction in the XY plane, each component in -0.5..0.5 before normalizing.
            direction = new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0).normalized;
        }

        GameObject battery = Object.Instantiate(BatteryPrefab, position, Quaternion.identity);
        // The battery prefab needs a CollectibleFollower. It is thrown outward, then homes on the
        // player.
        battery.GetComponent<CollectibleFollower>().SetRepulse(direction, player);
    }
}
