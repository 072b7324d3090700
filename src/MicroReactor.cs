/*
 * Holds reactor charges as an int in hundredths, up to MaxReactorCharge uses. LoadCharac sets the
 * cap and Initialise fills it. FirstJump may then add energy-drink charges to both cap and fill,
 * and UseCharge spends 100 per use. Each change, and each failed use, reports current and maximum
 * to OnFillChange.
 */
using UnityEngine;

[System.Serializable]
public class MicroReactor
{
    public float ReactorForce = 25f;

    [HideInInspector]
    public int MaxReactorCharge;
    [HideInInspector]
    public int ReactorChargeBonus;

    // Charges are counted in hundredths: 100 is one reactor use.
    public System.Action<int, int> OnFillChange;
    public System.Action OnConsumeItem;

    private int m_charge;

    public void LoadCharac(Player player, LevelState state)
    {
        ReactorChargeBonus = 0;
        // The cast truncates any fraction of the character's value.
        MaxReactorCharge = (int)player.Charac.GetReactorCharge();
    }

    public void Initialise()
    {
        m_charge = MaxReactorCharge * 100;
        NotifyFill();
    }

    public int ChargeCount()
    {
        // Integer division: a charge of 250 gives 2 full uses.
        return m_charge / 100;
    }

    public void Refill(int amount)
    {
        // The amount is in hundredths, so 50 is half a use.
        m_charge = Mathf.Min(m_charge + amount, MaxReactorCharge * 100);
        NotifyFill();
    }

    public bool UseCharge()
    {
        // A partial charge below 100 cannot be used.
        if (m_charge < 100)
        {
            OnNoCharge();
            return false;
        }

        m_charge -= 100;
        NotifyFill();
        return true;
    }

    // The gauge bumps to show that the reactor is empty.
    public void OnNoCharge()
    {
        NotifyFill();
    }

    // The energy drink adds bonus charges for the run.
    public bool FirstJump(Player player)
    {
        int bonus = (int)player.Charac.GetCurrentDrinkBonus();
        if (bonus <= 0)
        {
            return false;
        }

        player.Charac.AddEnergyDrink(-1);
        ReactorChargeBonus = bonus;
        // The cap rises before Refill so the bonus is not clamped. Example: cap 3 and bonus 2 give
        // cap 5, and the charge goes from 300 to 500.
        MaxReactorCharge += bonus;
        Refill(bonus * 100);

        if (OnConsumeItem != null)
        {
            OnConsumeItem();
        }

        return true;
    }

    private void NotifyFill()
    {
        if (OnFillChange != null)
        {
            OnFillChange(m_charge, MaxReactorCharge * 100);
        }
    }
}
