/*
 * Plain data types for quests. A Job holds objective and reward lists made of SubJob name/count
 * pairs, and a Tier pairs a reward list with a reputation threshold. stringToJob builds SubJob
 * lists from flat string arrays.
 */
using System;

public class Tier
{
	public Tier(SubJob[] reward, int repRequired)
	{
		Reward = reward;
		this.repRequired = repRequired;
	}
	
	public SubJob[] Reward;
	public int repRequired;
}

[Serializable]
public class Job
{
	public Job(int id, string name, string description, SubJob[] objectifs, SubJob[] rewards, SubJob[] specialRewards, int tier)
	{
		ID = id;
		Name = name;
		Description = description;
		Objectifs = objectifs;
		objectifsCompleted = 0;
		canComplete = false;
		Rewards = rewards;
		SpecialRewards = specialRewards;
		Tier = tier;
	}

	public int ID;
	public string Name;
	public string Description;
	public SubJob[] Objectifs;
	public int objectifsCompleted;
	public bool canComplete;
	public SubJob[] Rewards;
	public SubJob[] SpecialRewards;
	public int Tier;
}

[Serializable]
public class SubJob
{
	public SubJob(string obj, int nb)
	{
		Object = obj;
		Number = nb;
		CurrentNumber = 0;
		objectifCanComplete = false;
	}

	public string Object;
	public int Number;
	public int CurrentNumber;
	public bool objectifCanComplete;

    public static SubJob[] stringToJob(string[] s)
    {
        // Entries are read in pairs, name then count, and an odd trailing entry is dropped, so
        // five strings give two SubJobs.
        SubJob[] toReturn = new SubJob[(int)(s.Length * 0.5f)];

        for (int i = 0; i < toReturn.Length; i++)
        {
            // int.Parse throws if a count entry is not an integer.
            toReturn[i] = new SubJob(s[i * 2], int.Parse(s[i*2 + 1]));
        }

        return toReturn;
    }
    
}
