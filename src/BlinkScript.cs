using UnityEngine;

public class BlinkScript : MonoBehaviour {

    //Variable
    bool IsBlink;           //permet de savoir si le mur est en bug ou pas
    bool Blinking;          //savoir si le mur doit faire bugger la durée d'un fixed update

	// Update is called once per frame
	void FixedUpdate () {
        if (!IsBlink && Blinking)
        {
            FadeManager.Instance.StartFade(0, 0.1f, "WallBlink");
            IsBlink = true;
        }
        if (IsBlink && !Blinking)
        {
            FadeManager.Instance.StartFade(1, 0.1f, "WallBlink");
            IsBlink = false;
        }
        Blinking = false;
	}

    void OnCollisionStay(Collision col)
    {
        if (col.transform.tag == "Wall" || col.transform.tag == "Floor")
        {
            Blinking = true;
        }
    }
}
