/*
 * Base platform service kept as one persistent instance. Init only lets LogoManager start the
 * game, and the default language comes from Unity's system language; subclasses can override both.
 */
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
	public static PlatformManager Instance { get; private set; }

	private LogoManager _logoManager;

	public const string version = "1.5.11.0";

	private void Awake()
	{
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

		// LogoManager is looked up once here, and Init depends on it being present in the scene.
		_logoManager = FindObjectOfType<LogoManager>();
	}

	public virtual void Init()
	{
		LaunchLogoSequence();
	}

	protected void LaunchLogoSequence()
	{
		_logoManager.CanLaunchGame = true;
	}

	public virtual string GetDefaultLangagueString()
	{
		return Application.systemLanguage.ToString();
	}
}
