/*
 * Drives a two-bar fuel gauge inside a background rectangle. When fuel is collected, the red bar
 * jumps to the new level and the main fill tweens up to it. When fuel is consumed, the main fill
 * drops at once and the red bar tweens down after it. Initialise hooks the player's tanker
 * callbacks, stores the original background size and calls BuildUI, which scales the background
 * height by the fuel-tanker upgrade level. A warning shows while fuel is zero or below.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FuelCollectRoot : MonoBehaviour
{
      public GameObject Root;
      public Transform RootCenter;
      public RectTransform BG;
      public RectTransform FillImage;
      public RectTransform FillImageRed;

      public GameObject WarningRoot;
      private Player m_player;
      private float m_maxGaugeValue;
      private float m_fuelAmount;
      private Vector2 m_defaultSizeDelta;

      public void Initialise( Player player )
      {
            WarningRoot.SetActive( false );

            m_player = player;
            // Assigning rather than adding replaces any earlier handler, so the tanker reports
            // only to this gauge.
            player.Tanker.OnCollectFuel = new FuelTanker.FuelChangeAction( OnCollectFuel );
            player.Tanker.OnFuelChange = new FuelTanker.FuelChangeAction( OnFuelConsume );
            player.Tanker.OnConsumeDrink = new System.Action( OnConsumeDrink );
            // Captured once, so later BuildUI calls scale from the original height instead of
            // compounding.
            m_defaultSizeDelta = BG.sizeDelta;
            BuildUI();
      }

      public void BuildUI(bool useDrink = false)
      {
            // Both bars restart at zero height until the next fuel callback or OnConsumeDrink
            // refills them.
            FillImageRed.sizeDelta = new Vector2(BG.sizeDelta.x, 0);
            FillImage.sizeDelta = new Vector2(BG.sizeDelta.x, 0);
            float maxLevel = m_player.Charac.FuelTankerPerLevel.Count;
            float level = m_player.Charac.GetUpgradeLevel( UpgradeButtonType.FUEL_TANKER ) + 1;

            if(m_player.Charac.CurrentFuelBonus > 0 && useDrink )
            {
                  level += 0.5f;
            }

            // For example, a default height of 400, 4 levels in the list and upgrade level 1 (so
            // level 2) give 200. With a drink bonus and useDrink, level 2.5 gives 250.
            BG.sizeDelta = new Vector2( BG.sizeDelta.x, (m_defaultSizeDelta.y * level) / maxLevel );
            m_maxGaugeValue = m_player.Tanker.MaxFuelCharge;
      }

      public void OnConsumeDrink()
      {
            BuildUI(true);
            // Redraws both bars at the last known fuel amount against the new background height.
            FillImageRed.sizeDelta = new Vector2(BG.sizeDelta.x, BG.sizeDelta.y * m_fuelAmount / m_maxGaugeValue );
            FillImage.sizeDelta = new Vector2( BG.sizeDelta.x, BG.sizeDelta.y * m_fuelAmount / m_maxGaugeValue );
      }

      public void SetData( Player player )
      {
            FuelTanker tanker = player.Tanker;
            m_maxGaugeValue = tanker.MaxFuelCharge;
            OnCollectFuel( tanker.CurrentFuelCharge );
      }

      public void OnCollectFuel(float fuelAmount)
      {
            FillImageRed.sizeDelta = new Vector2(BG.sizeDelta.x, BG.sizeDelta.y * fuelAmount / m_maxGaugeValue );
            // Removes any tween still running on the red bar so it does not keep pulling the bar
            // away from the size just set.
            Destroy(FillImageRed.GetComponent<TweenRectSize>());
            TweenRectSize.AddTween( FillImage.gameObject, FillImage.sizeDelta, FillImageRed.sizeDelta, 0.8f);
            m_fuelAmount = fuelAmount;
      }

      public void OnFuelConsume(float fuelAmount)
      {
            FillImage.sizeDelta = new Vector2(BG.sizeDelta.x, BG.sizeDelta.y * fuelAmount / m_maxGaugeValue );
            Destroy(FillImage.GetComponent<TweenRectSize>());
            TweenRectSize.AddTween( FillImageRed.gameObject, FillImageRed.sizeDelta, FillImage.sizeDelta, 0.8f);
            m_fuelAmount = fuelAmount;

            // The warning is switched only when its state needs to change.
            if (fuelAmount <= 0 && !WarningRoot.activeInHierarchy )
            {
                  WarningRoot.SetActive( true );
            }

            if (fuelAmount > 0 && WarningRoot.activeInHierarchy )
            {
                  WarningRoot.SetActive( false );
            }

      }
}
