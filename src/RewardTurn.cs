/*
 * Shows a reward icon and label that spin and then turn to face the main camera. Init must run
 * first, because it finds the camera and child components and resets the timer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardTurn : MonoBehaviour {
    [HideInInspector]
    public TextMeshProUGUI txt;
    [HideInInspector]
    public Image img;

    private GameObject cam;

    private float timer;

    public void Init(string s, Sprite sp) {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
        txt = transform.Find("Text").GetComponentInChildren<TextMeshProUGUI>();
        img = transform.Find("Icon").GetComponentInChildren<Image>();
        txt.text = s;
        img.sprite = sp;
        transform.rotation = Quaternion.identity;
        img.color = Color.white;
        timer = 0.0f;
    }

    void Update () {
        float dt = Time.deltaTime;
        timer += dt;
        if(timer <= 2.0f) {
            // Spin speed falls over time, from 1760 degrees per second at the start to 160 at two
            // seconds.
            transform.Rotate(Vector3.up * 800.0f * (2.2f - timer) * dt);
        } else if(timer <= 5.0f) {
            // From 2 to 5 seconds the object eases toward the camera, and after that it stops
            // turning.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(cam.transform.position - transform.position), dt * 2f);
        }
	}
}
