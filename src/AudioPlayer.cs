using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayer : MonoBehaviour {

    //Variables
    public bool ambianceLoop;
    bool ambiancePlaying;
    public bool nighttimeAudio;          //true = il faut que ce soit nuit pour déclencher l'audio
                                        //false = il faut que ce soit le jour

    public float delaiEntreAudioRandoms;
    public float pitchMin, pitchMax;
    public float volumeMin, volumeMax;

    AudioSource audiosource;
    public AudioClip[] leCLip;

    Coroutine playerCoroutine;

    // Start is called before the first frame update
    void Start () {
        //on va chercher le component audio source
        audiosource = GetComponent<AudioSource>();
        if (!ambianceLoop)
        {
            playerCoroutine = StartCoroutine(playerAudioRandom());
        }
	}
	
	// Update is called once per frame
	void Update () {
        //Ambiance + Bruit de voiture
        if (ambianceLoop)
        {
            if (nighttimeAudio && GameSystemScript.Instance.nightTime && !ambiancePlaying)
            {
                ambiancePlaying = true;
                audiosource.Play();
            }
            else if (nighttimeAudio && !GameSystemScript.Instance.nightTime && ambiancePlaying)
            {
                ambiancePlaying = false;
                audiosource.Stop();
            }

            if (!nighttimeAudio && !GameSystemScript.Instance.nightTime && !ambiancePlaying)
            {
                ambiancePlaying = true;
                audiosource.Play();
            }
            else if (!nighttimeAudio && GameSystemScript.Instance.nightTime && ambiancePlaying)
            {
                ambiancePlaying = false;
                audiosource.Stop();
            }
        }
        //Tweet + Radio
        if (!ambianceLoop && playerCoroutine == null)
        {
            playerCoroutine = StartCoroutine(playerAudioRandom());
        }
    }

    IEnumerator playerAudioRandom()
    {
        //nighttimeAudio = true donc le son est joué la nuit, on  vérifie que le bool de GameSystemScript est bien set sur la nuit
        if (nighttimeAudio && GameSystemScript.Instance.nightTime)
        {
            audiosource.clip = leCLip[Random.Range(0, leCLip.Length)];
            audiosource.pitch = Random.Range(pitchMin, pitchMax);
            audiosource.volume = Random.Range(volumeMin, volumeMax);
            audiosource.Play();
        }
        //nighttimeAudio = false donc le son est joué le jour, on vérifie que le bool du GameSystem est bien le jour
        else if (!nighttimeAudio && !GameSystemScript.Instance.nightTime)
        {
            audiosource.clip = leCLip[Random.Range(0, leCLip.Length)];
            audiosource.pitch = Random.Range(pitchMin, pitchMax);
            audiosource.volume = Random.Range(volumeMin, volumeMax);
            audiosource.Play();
        }

        yield return new WaitForSeconds(delaiEntreAudioRandoms);

        playerCoroutine = StartCoroutine(playerAudioRandom());
    }
}
