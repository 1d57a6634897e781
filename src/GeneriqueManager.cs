/*
 * Plays end credits as timed slides. Each slide's text is fetched by index and advanced every
 * timePerSlide seconds. After the last slide, a coroutine waits five seconds, stops the projector
 * sound and loads the main menu.
 */
using UnityEngine;
using System.Collections;
using TMPro;
public class GeneriqueManager : MonoBehaviour {

	public float timePerSlide;
	public int slideNumber;

	TextMeshProUGUI _text;
	float _timer;
	int _actualSlide;
	bool ended;

	// Use this for initialization
	private void Start () 
	{
		_text = GetComponentInChildren<TextMeshProUGUI>();
		_timer = timePerSlide;
		// The fetched text is a format string, so each {0} becomes a line break.
		_text.text = string.Format(GameTextManager.Instance.GetGenerique(_actualSlide), "\n"); 
		AkSoundEngine._PostEvent("Play_Sfx_Projector_Start", gameObject);
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// Slides 0 through slideNumber are shown, so slideNumber 3 shows four slides.
		if(_actualSlide < slideNumber)
		{
			_timer -= Time.deltaTime;

			if(_timer <= 0)
			{
				_actualSlide++;
				_timer = timePerSlide;
				_text.text = string.Format(GameTextManager.Instance.GetGenerique(_actualSlide), "\n");
			}
		}
		else if(!ended)
		{
			StartCoroutine(GoToMenu());
		}
	}

	IEnumerator GoToMenu()
	{
		// StartCoroutine runs this line at once, so the next Update sees ended and starts no
		// second coroutine.
		ended = true;
		yield return new WaitForSeconds(5);
		AkSoundEngine._PostEvent("Play_Sfx_Projector_Stop", gameObject);
		LoadingManager.Instance.ChangeScene("_MainMenu");
		
	}
}
