/*
 * Plays an ambient arcade one-shot at random intervals drawn from randomRange, and offers
 * startSound for a separate start cue. Both event IDs are resolved once in Start and posted on
 * this object.
 */
using UnityEngine;

public class ArcadeSound : MonoBehaviour
{
    public Vector2 randomRange;
    uint oneShotArcade;
    uint startArcade;
    private float timer;

    // Use this for initialization
    void Start ()
    {
        oneShotArcade = AkSoundEngine.GetIDFromString("Play_Sfx_Amb_Oneshot_Arcade");
        startArcade = AkSoundEngine.GetIDFromString("Play_Sfx_Arcade_Start");
        timer = Random.Range(randomRange.x, randomRange.y);
    }

    // Update is called once per frame
    void Update ()
    {
        timer -= Time.deltaTime;
        if(timer <= 0f)
        {
            // Drawn again after each shot, so randomRange (5, 10) gives one shot every 5 to 10
            // seconds.
            timer = Random.Range(randomRange.x, randomRange.y);
            AkSoundEngine._PostEvent(oneShotArcade, gameObject);
        }
    }

    public void startSound()
    {
        AkSoundEngine._PostEvent(startArcade, gameObject);
    }
}
