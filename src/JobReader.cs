using System;
using System.Collections.Generic;
using UnityEngine;


public class JobReader : MonoBehaviour
{

    public TextAsset[] OldRawTab;
    public TextAsset[] RawTab;
    internal int ID = 0;
    string[] Tab;
    internal int tierTabStart = 0;

    // Method to load the MandataryJobs at the merchant level
    public List<Job> LoadAllJobsTab(bool old = false)
    {

        //  On instancie le tableau avec le bon asset
        if (!old)
            Tab = RawTab[ID].text.Split('\n');
        else
            Tab = OldRawTab[ID].text.Split('\n');

        //On instancie le parser à la taille du tableau
        var Parser = new string[Tab.Length][];

        // On cree la liste des JobTab
        var Jobs = new List<Job>();

        // On lit
        //On commence à 1 car la première ligne de la table est toujours la description des colonnes
        for (int i = 1; i < Tab.Length; i++)
        {
            //On parse la ligne courante
            Parser[i] = Tab[i].Split(';');

            // On teste si la première colonne n'est pas 'END' qui signifie l'arrêt de lecture de la Table
            if (Parser[i][0] != "END")
            {
                Jobs.Add(new Job(int.Parse(Parser[i][0]), Parser[i][1], Parser[i][2], SubJob.stringToJob(Parser[i][3].Split(',')), SubJob.stringToJob(Parser[i][4].Split(',')), SubJob.stringToJob(Parser[i][5].Split(',')), int.Parse(Parser[i][6])));
            }
            else
            {
                return Jobs;
            }

        }

        //Si la ligne 'END' n'a pas été détectée on retourne quand même ce qu'on à trouver       
        return Jobs;

    }

    // Method to load only certain MandataryJobs at the Dealer level knowing their ID
    public List<Job> LoadJobsFromID(int[] IDsToLoad, bool old = false)
    {

        //  On instancie le tableau avec le bon asset
        if (!old)
            Tab = RawTab[ID].text.Split('\n');
        else
            Tab = OldRawTab[ID].text.Split('\n');

        //On instancie le parser à la taille du tableau
        var Parser = new string[Tab.Length][];

        // On cree la liste des JobTab
        var Jobs = new List<Job>();

        // On lit
        //On commence à 1 car la première ligne de la table est toujours la description des colonnes
        for (int i = 1; i < Tab.Length; i++)
        {
            //On parse la ligne courante
            Parser[i] = Tab[i].Split(';');

            // On teste si la première colonne n'est pas 'END' qui signifie l'arrêt de lecture de la Table
            if (Parser[i][0] != "END")
            {
                int id = int.Parse(Parser[i][0]);
                for (int j = 0; j < IDsToLoad.Length; j++)
                {
                    if (id == IDsToLoad[j])
                    {
                        Jobs.Add(new Job(id, Parser[i][1], Parser[i][2], SubJob.stringToJob(Parser[i][3].Split(',')), SubJob.stringToJob(Parser[i][4].Split(',')), SubJob.stringToJob(Parser[i][5].Split(',')), int.Parse(Parser[i][6])));
                        j = IDsToLoad.Length;
                    }
                }
            }
            else
            {
                return Jobs;
            }
        }

        //Si la ligne 'END' n'a pas été détectée on retourne quand même ce qu'on à trouver       
        return Jobs;

    }

    // Method to load TierTable
    public Tier[] LoadTierTab(bool old = false)
    {
        //  On instancie le tableau avec le bon asset
        if (!old)
            Tab = RawTab[ID].text.Split('\n');
        else
            Tab = OldRawTab[ID].text.Split('\n');
        //On instancie le parser à la taille du tableau
        var Parser = new string[Tab.Length][];

        var Tiers = new Tier[6];

        // On lit d'abord la premier colonne du tableau et on détecte ou est la ligne 'END' afin de connaitre le début des lignes du TierTable
        for (int i = 0; i < Tab.Length; i++)
        {
            //On parse la ligne courante
            Parser[i] = Tab[i].Split(';');
            if (Parser[i][0] == "END")
            {
                tierTabStart = i + 1;
                Tiers = new Tier[Tab.Length - (tierTabStart + 1)];
            }
        }

        for (int i = 0; i < Tiers.Length; i++)
        {
            Parser[i] = Tab[tierTabStart + i].Split(';');
            Tiers[i] = new Tier(SubJob.stringToJob(Parser[i][2].Split(',')), int.Parse(Parser[i][3]));
        }

        return Tiers;
    }

    // Method to count the number of Tiers of an NPC
    public int GetMaxTier(int prisonID, bool old)
    {
        //  On instancie le tableau avec le bon asset
        if (!old)
            Tab = RawTab[prisonID].text.Split('\n');
        else
            Tab = OldRawTab[prisonID].text.Split('\n');

        //On instancie le parser à la taille du tableau
        var Parser = new string[Tab.Length][];

        var Tiers = new Tier[6];

        // On lit d'abord la premier colonne du tableau et on détecte ou est la ligne 'END' afin de connaitre le début des lignes du TierTable
        for (int i = 0; i < Tab.Length; i++)
        {
            //On parse la ligne courante
            Parser[i] = Tab[i].Split(';');
            if (Parser[i][0] == "END")
            {
                tierTabStart = i + 1;
                Tiers = new Tier[Tab.Length - (tierTabStart + 1)];
            }
        }

        return Tiers.Length - 1;
    }
}
