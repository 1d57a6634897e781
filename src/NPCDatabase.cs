/*
 * Singleton holding the prefabs, info banks and skin textures used to create NPCs. FindInfo looks
 * up a name across the three info banks. The random finders pick a guard by weight or a dude
 * uniformly.
 */
using System.Linq;
using UnityEngine;

public class NPCDatabase : MonoBehaviour
{
    public static NPCDatabase Instance;

    public GameObject dealerPrefab;
    public GameObject gardePrefab;
    public GameObject dudePrefab;

    public GameObject basicAnnouncerPrefab;
    public GameObject gameStartAnnouncerPrefab;
    public GameObject postFouilleAnnouncerPrefab;
    public GameObject firstFouilleAnnouncerPrefab;

    public NPCInfo[] NPCinfosBank;
    public DudeInfo[] DudeInfosBank;
    public GardeInfo[] GardeInfosBank;

    public Texture[] CopsMaleTextures;
    public Texture[] CopsFemaleTextures;
    public Texture[] DudesTextures;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Searched in order: general, guard, dude. The first bank with a matching name wins, and null
    /// is returned when none matches.
    /// </summary>
    public NPCInfo FindInfo(string infoName)
    {
        if (NPCinfosBank.Any((NPCInfo info) => info.name == infoName))
        {
            return NPCinfosBank.First((NPCInfo info) => info.name == infoName);
        }

        if (GardeInfosBank.Any((GardeInfo info) => info.name == infoName))
        {
            return GardeInfosBank.First((GardeInfo info) => info.name == infoName);
        }

        if (DudeInfosBank.Any((DudeInfo info) => info.name == infoName))
        {
            return DudeInfosBank.First((DudeInfo info) => info.name == infoName);
        }

        return null;
    }

    public GardeInfo FindRandomGardeInfo()
    {
        float totalWeight = GetGardesTotalWeight();
        // Weighted pick: with weights 1 and 3 the total is 4. A roll below 1 returns the first
        // entry and a roll from 1 up to 4 the second, so the second comes up three times as often.
        float randValue = Random.value * totalWeight;
        float tmpWeight = 0;

        for (int i = 0; i < GardeInfosBank.Length; i++)
        {
            if (randValue < tmpWeight + GardeInfosBank[i].probWeight)
            {
                return GardeInfosBank[i];
            }
            tmpWeight += GardeInfosBank[i].probWeight;
        }

        // Random.value can be exactly 1, which makes randValue equal the total and fail every
        // comparison; this return covers that case.
        return GardeInfosBank[GardeInfosBank.Length - 1];
    }

    public DudeInfo FindRandomDudeInfo()
    {
        // Uniform pick; the int Random.Range excludes the length, so every index can be chosen.
        return DudeInfosBank[Random.Range(0, DudeInfosBank.Length)];
    }

    private float GetGardesTotalWeight()
    {
        float w = 0f;
        foreach (GardeInfo info in GardeInfosBank)
        {
            w += info.probWeight;
        }
        return w;
    }
}
