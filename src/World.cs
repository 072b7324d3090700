using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//A world of the run (Resources "World/WorldNN"): its backgrounds, parallax, planet textures and, for the home world, its buttons
public class World : MonoBehaviour
{
    [Header("Home")]
    public Text BotCounter;
    public DailyChallengeWorldBtn DailyButton;

    [Header("Visual")]
    public GameObject paralax;
    public GameObject Ambiant;
    public GameObject GlobalBG;
    public List<Sprite> PlanetTextures;

    [Header("Hyperjump")]
    public bool AutoEnableParalax;
    public float EnableDistance = 60f;

    [HideInInspector]
    public bool EnteredAthmospher;

    public Action OpenSkinAction;

    public void Awake()
    {
        Ambiant.SetActive(false);
        GlobalBG.SetActive(false);
        ActivateParalax(false);
    }

    public void ActivateParalax(bool active)
    {
        paralax.SetActive(active);
    }

    public void EnableWorld()
    {
        Ambiant.SetActive(true);
        GlobalBG.SetActive(true);
        if (AutoEnableParalax)
        {
            ActivateParalax(true);
        }
    }

    //The world shows up once the hyperjumping player comes near it
    public void UpdateHyperJump(Player player)
    {
        if (!EnteredAthmospher && !GlobalBG.activeSelf && player.transform.position.y > transform.position.y - EnableDistance)
        {
            EnableWorld();
        }
    }

    public void SpawnPattern(PatternInfo pattern)
    {
        pattern.transform.SetParent(transform, true);
    }

    public Sprite GetTextureId(int textureID)
    {
        return PlanetTextures[textureID];
    }

    public void OpenSkin()
    {
        OpenSkinAction();
    }

    //Called by the daily challenge button once the time check passed
    public void OnDailyClic()
    {
        DailyButton.SwapMode();
    }
}
