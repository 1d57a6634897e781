/*
 * Base achievement service kept as one persistent instance across scenes. Its virtual hooks do
 * nothing or only log, so the platform subclasses that PlatformInitializer adds can override them
 * while callers keep using the same static Instance.
 */
using DG.Tweening;
using UnityEngine;

public class AchievementsManager : MonoBehaviour
{
	public static AchievementsManager Instance { get; private set; }

	private void Awake()
	{
		// A second copy destroys its whole GameObject and returns, so the instance registered
		// first stays in Instance.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public virtual void Init()
	{
	}

    public virtual void ResetAllAchievements()
    {

    }

    public virtual void AddOneToStat(string name)
    {
 		Debug.LogFormat("Added one to: {0}", name);
	}
	public virtual void TriggerAchievement(string name)
	{
		Debug.LogFormat("Achievement: {0}", name);
	}

	public virtual void AddOneToCollection(string name, string field)
	{
		Debug.LogFormat("Add to collection: {0} - {1}", name, field);
	}

	protected virtual void CheckFullCompletion()
	{
	}
}
