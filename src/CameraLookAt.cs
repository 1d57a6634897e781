/*
 * Floating text that turns away from the main camera on the horizontal plane, rises along the
 * Speed curve up to MaxHeight and fades out over Lifetime seconds, optionally posting a Wwise
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CameraLookAt : MonoBehaviour {

    private GameObject cam;             // gameObject de caméra
    private GameObject textObj;         // gameObject de Texte de la nav
    private TextMeshProUGUI textScr;    // composant de texte
    public AnimationCurve Speed;        // courbe de vitesse de l'animation
    public string Event;
    public float Lifetime = 1f;         // durée de vie du texte
    public float MaxHeight = 2f;
    private bool awoken;                // le premier OnEnable suit Awake : ne pas le relancer

    private void Awake() {
        cam = Camera.main.gameObject;
        textScr = GetComponentInChildren<TextMeshProUGUI>();
        // Y is zeroed so that only the yaw follows the camera, which keeps the text upright.
        transform.rotation = Quaternion.LookRotation(new Vector3(transform.position.x - cam.transform.position.x, 0, transform.position.z - cam.transform.position.z));

        StartCoroutine(lifeOfText());

        if(Event != string.Empty)
        {
            AkSoundEngine._PostEvent(Event, gameObject);
        }
    }

    void OnEnable()
    {
        transform.localPosition = Vector3.zero;
        textScr.color = new Color(textScr.color.r, textScr.color.g, textScr.color.b, 1);

        // Later enables rerun Awake, so the rise, fade and sound restart from a reset position and
        // full alpha.
        if (awoken)
            Awake(); 
        awoken = true;

    }

    public void Numerique (string leMontant)
    {

        textScr.text = leMontant;

    }

    IEnumerator lifeOfText ()
    {

        Color c = textScr.color;

        for (float f = Lifetime; f > 0; f -= Time.deltaTime)
        {

            // percente falls from 1 to 0. With Lifetime 1, after 0.25 s the alpha is 0.75 and the
            // height is Speed(0.25) times MaxHeight.
            float percente = (f / Lifetime);

            transform.localPosition = Speed.Evaluate(1 - percente) * MaxHeight * Vector3.up;
            c.a = percente;
            textScr.color = c;
            yield return null;
        }

    }

}
