using UnityEngine;

//A fuel barrel of the patterns: gives its fuel to the player's tanker when he touches it
public class Fuel_Barrel : MonoBehaviour, IJumperCollider
{
    public float FuelAmount = 15f;

    public void OnCollid(Player player)
    {
        player.Tanker.AddFuel(FuelAmount * player.Charac.GetFuelAmplificator());
        Destroy(gameObject);
    }
}
