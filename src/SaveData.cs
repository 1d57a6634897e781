/*
 * Holds the serializable save types: SaveData, SaveDataV2 (which adds a version string), the
 * global progression records and the score data. Two pieces shape their serialization:
 * SerializableDictionnary writes itself as parallel key and value arrays, and SaveBinder turns a
 * type name read from a stream into a type only when that type is in a fixed set, throwing
 * otherwise. GlobalScoreData rebuilds the per-key goals from a semicolon table, keeps the player's
 * best stats per key, and counts how many goals a stat array meets, with the sign of each goal
 * giving its direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

[Serializable]
public class SaveData
{
	public MetaData metaData;
	public GameModeData gameModeData;
	public GameSystemData gameSystemData;
	public ProgressionData progressionData;

	public List <ObjectData> ObjectsToSave;
	public List <MeubleData> MeublesToSave;
	public List <ContainerData> ContainersToSave;
}

[Serializable]
public class SaveDataV2
{
	public string version;
	public MetaData metaData;
	public GameModeData gameModeData;
	public GameSystemData gameSystemData;
	public ProgressionData progressionData;

	public List <ObjectData> ObjectsToSave;
	public List <MeubleData> MeublesToSave;
	public List <ContainerData> ContainersToSave;
}


[Serializable]
public class MetaData
{
	public int saveID;
	public string name;
	public DateTime saveDateTime;
}

[Serializable]
public class GameModeData
{
	public string gameMode;
	public string prisonID;
}

[Serializable]
public class GameSystemData
{
	public int daysPassed;
	public int laDate;
	public lesJours jour;
	public lesMois mois;
	public int leMoisCommenceUn;
	public bool traderPassed;
	public bool FirstLoad;

	/// <summary>
	/// The packers are static, so they are not part of the serialized object state.
	/// </summary>
	public readonly static BitPacker<int, int, int> daysPassed_stat1_Packer = new BitPacker<int,int,int>(16);
	/// <summary>
	/// Returns the first of the two values the packer unpacks from the stored daysPassed field; the
	/// second is dropped.
	/// </summary>
	public int DaysPassed
	{
		get 
		{ 
			int stat1;
			daysPassed_stat1_Packer.Unpack(daysPassed, out var days, out stat1);
			return days;
		}
	}

	public readonly static BitPacker<int, int, int> laDate_stat2_Packer = new BitPacker<int,int,int>(16);

	public readonly static BitPacker<lesJours, int, lesJours> jour_stat3_Packer = new BitPacker<lesJours,int,lesJours>(16);

	public readonly static BitPacker <lesMois, int, lesMois> mois_dayMax_Packer = new BitPacker<lesMois, int, lesMois>(4);

	public readonly static BitPacker <int, int, int> leMoisCommenceUn_secondesJouées_Packer = new BitPacker<int,int,int>(4);

}

[Serializable]
public class ProgressionData
{
	public string [][] ressourcesOffreDemande;

	public int repLevel;
	public int actualTier;
	public int[] actualJobsID;
	public int[] jobsID;

	public static readonly BitPacker <int, int, int> repLevel_stat4_Packer = new BitPacker<int, int, int>(16);
}

[Serializable]
public class ObjectData
{
	public string spawnableID;
	public string craftType;
	public float posX, posY, posZ;
	public float rotX, rotY, rotZ;
	public string meubleID;

	public int capacity;
	public int DayCreated;
}

[Serializable]
public class ContainerData : ObjectData
{
	public string typeToStock;
	public string qty;
}

[Serializable]
public class MeubleData
{
	public string meubleType;
	public string stateID;
	public string isBox;
	public float posRatioX, posRatioY, posRatioZ;
	public float rotX, rotY, rotZ;
	public uint seed;

	public JoinedObjectData[] joinedObjects;
}

[Serializable]
public class JoinedObjectData
{
	public float posX,posY,posZ;
	public float rotX,rotY,rotZ;
}

[Serializable]
public class GlobalProgressionData
{
    public int lastPrisonUnlockedID;
    public int arcadeHighScore;
    public int tutorialsDone;
    public bool FirstLoad;
}

[Serializable]
public class GlobalProgressionDataV2
{
	public string version;
	public int lastPrisonUnlockedID;
	public int arcadeHighScore;
	public string tutorialsDone;
	public bool FirstLoad;

	public bool hadFirstSearch;
}

[Serializable]
public class SerializableDictionnary<Key, Value> : Dictionary<Key,Value>, ISerializable
{
	/// <summary>
	/// Parameterless constructor for ordinary use; the one below is what the formatter calls.
	/// </summary>
	public SerializableDictionnary():base()
	{ }

	/// <summary>
	/// Rebuilds the pairs by index from the arrays GetObjectData wrote. Add throws on a repeated
	/// key, and a values array shorter than the keys array throws.
	/// </summary>
	public SerializableDictionnary(SerializationInfo info, StreamingContext context)
	{
		var keys = (Key[])info.GetValue("keys", typeof(Key[]));
		var values = (Value[])info.GetValue("values", typeof(Value[]));

		for(int i = 0;i<keys.Length; i++)
		{
			Add(keys[i],values[i]);
		}
	}

	/// <summary>
	/// Only keys and values are written; Dictionary documents that Keys and Values enumerate in
	/// matching order, so index i pairs up again. The comparer is not saved, so the rebuilt
	/// dictionary uses the default one.
	/// </summary>
	public override void GetObjectData(SerializationInfo info, StreamingContext context) {
		Key[] keys = Keys.ToArray();
		info.AddValue("keys", keys, typeof(Key[]));
		Value[] values = Values.ToArray();
		info.AddValue("values", values, typeof(Value[]));         
	}
}

// Lets the saves, global.pbvr, score.pbvr and a sandbox save's jobs bring back only the types they hold.
public class SaveBinder : SerializationBinder
{
	static readonly HashSet<Type> allowed = new HashSet<Type> { typeof(SaveData), typeof(SaveDataV2), typeof(MetaData), typeof(GameModeData),
		typeof(GameSystemData), typeof(lesJours), typeof(lesMois), typeof(ProgressionData), typeof(ObjectData), typeof(ContainerData),
		typeof(MeubleData), typeof(JoinedObjectData), typeof(List<ObjectData>), typeof(List<MeubleData>), typeof(List<ContainerData>),
		typeof(GlobalProgressionData), typeof(GlobalProgressionDataV2), typeof(GlobalScoreData), typeof(SerializableDictionnary<string, int[]>),
		typeof(Job), typeof(SubJob), typeof(int) };

	/// <summary>
	/// The assembly resolver hands back only mscorlib or this code's own assembly. Any other
	/// assembly gives null, so GetType returns null instead of throwing.
	/// </summary>
	public override Type BindToType(string assemblyName, string typeName)
	{
		Type type = Type.GetType(typeName + ", " + assemblyName,
			name => name.Name == "mscorlib" ? typeof(int).Assembly : name.Name == typeof(SaveBinder).Assembly.GetName().Name ? typeof(SaveBinder).Assembly : null,
			null, false);
		// One type outside the set aborts the whole deserialization.
		if (type == null || !allowed.Contains(type))
			throw new SerializationException("Type " + typeName + " is not allowed here.");
		return type;
	}
}

[System.Serializable]
public class GlobalScoreData
{
	private static GlobalScoreData _Instance = null;
	public SerializableDictionnary<string,int[]> StatGoal;
    public SerializableDictionnary<string,int[]> BestPlayerGoal;
	public int sandboxHighscore;
    
    /// <summary>
    /// StatGoal is always rebuilt from GoalTab. The best stats and the sandbox highscore carry over
    /// only when OldStats has a BestPlayerGoal.
    /// </summary>
    public GlobalScoreData(TextAsset GoalTab,GlobalScoreData OldStats = null)
    {
		StatGoal = new SerializableDictionnary<string, int[]>();
		if(OldStats!=null && OldStats.BestPlayerGoal!=null)
		{
			BestPlayerGoal = OldStats.BestPlayerGoal;
			sandboxHighscore = OldStats.sandboxHighscore;
		}
		else
			BestPlayerGoal = new SerializableDictionnary<string, int[]>();
        string[] lines = GoalTab.text.Split('\n');
        for(int i = 1;i<lines.Length;i++)
        {
            string[] line = lines[i].Split(';');
            int[] vals = new int[line.Length-1];
			for(int j = 0;j<vals.Length;j++)
				vals[j] =int.Parse(line[j+1]);
			// A key that appears twice in the table throws here.
			StatGoal.Add(line[0],vals);
			// The seed -1 means no result yet; HowManyGoalAchieved never counts a negative stat.
			// When OldStats is given, missing keys are not seeded.
			if(OldStats==null)
				BestPlayerGoal.Add(line[0],new int[]{-1,-1,-1});
        }
    }
    
	public static GlobalScoreData Instance
    {
        get
        {
			// Loaded once and then cached; while the manager is missing or gives null, each access
			// tries again.
			if(_Instance==null && PreloadingManagerCommon.Instance != null)
            {
				_Instance = PreloadingManagerCommon.Instance.LoadScoreData();
            }
            return _Instance;
        }
    }
	
	/// <summary>
	/// Returns the goals without their direction signs, so {5, -3, 2} reads {5, 3, 2}; an unknown
	/// key gives four zeros.
	/// </summary>
	public int[] GetGoalStat(string key)
	{
		if(StatGoal!=null)
		{
			if(StatGoal.TryGetValue(key, out int[] res))
			{
				int[] abs = new int[res.Length];
				for(int i = 0;i<res.Length;i++)
					abs[i] = Math.Abs(res[i]);
				return abs;
			}
		}
		return new int[4];
	}

	public int[] SelectBestStats(string key,int[] newStats)
	{
		BestPlayerGoal.TryGetValue(key, out int[] result);
		// Keeps the stored best only when it meets strictly more goals, so a tie goes to newStats.
		// A missing key counts 0, so newStats wins.
		if(HowManyGoalAchieved(key)>HowManyGoalAchieved(key,newStats))
			return result;
		return newStats;
	}

	public int HowManyGoalAchieved(string key, int[] stats)
	{
		int res = 0;
		var refStat = new int[0];
		if(StatGoal!=null)
		{
			if(StatGoal.TryGetValue(key, out refStat))
            {
				// Compares only up to the shorter of the two arrays. A positive goal g is met when
				// stat >= g; a negative goal is met when the stat is at most its magnitude. For
				// goal -3, stat 2 gives -2 >= -3 and is met, while stat 4 gives -4 >= -3 and is
				// not. A goal of 0 is met by any stat of 0 or more.
				for(int i = 0;i<refStat.Length && i<stats.Length;i++)
					res += (stats[i]>=0 && Math.Sign(refStat[i])*stats[i]>=refStat[i])?1:0;
			}
        }
		return res;
	}

	public int HowManyGoalAchieved(string key)
	{
		if(BestPlayerGoal!=null)
		{
			if(BestPlayerGoal.TryGetValue(key, out int[] result))
			{
				return HowManyGoalAchieved(key,result);
			}
		}
		// No best entry stored for the key counts as no goal met.
		return 0;
	}
		
}
