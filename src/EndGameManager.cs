/*
 * Sets up the end-game scene on Awake and stops all Wwise sound when the scene object is
 * destroyed.
 */
using UnityEngine;

public class EndGameManager : MonoBehaviour
{
	// Use this for initialization
	private void Awake () 
	{
		FindObjectOfType<JailWallManager>().Init();
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// Goes through FogManager, whose setter does nothing if no FogManager has run Awake yet.
		FogManager.Fog = true;
		player.GetComponentInChildren<Kino.Contour>().fallOffDepth = 3.5f;
		FadeManager.Instance.StartFade(1, 2, "SceneChange", false);

		AkSoundEngine._PostEvent("Play_Music_Tutorial", gameObject);
	}

	private void OnDestroy()
	{
		AkSoundEngine.StopAll();
	}
}
