/*
 * Plays the startup logo sequence once CanLaunchGame is set, while smoothly following the main
 * camera. Each sprite in turn moves to local z 4 and fades in over FadeDelay, then fades out over
 * the rest of animationDuration. After the last sprite it starts the menu transition and freezes.
 */
using UnityEngine;

using DG.Tweening;

public class LogoManager : MonoBehaviour
{
    public SpriteRenderer[] sprites;
    public float Delay;
    public float animationDuration;
    public float FadeDelay;

    [HideInInspector] public bool CanLaunchGame = false;
    bool freeze = false;

    Transform target;

    bool readyToFade;
    float timer;

    int actualLogo;


    // Start is called before the first frame update
    void Start()
    {
        target = Camera.main.transform;
        timer = Delay;
    }

    // Update is called once per frame
    void Update()
    {
        followTarget();
        if (!freeze)
            RunAnimation();
    }

    void followTarget()
    {
        transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * 10);
        transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Time.deltaTime * 4);
    }

    void RunAnimation()
    {
        if (!CanLaunchGame)
            return;

        timer -= Time.deltaTime;

        // With Delay 1, animationDuration 3 and FadeDelay 1, there is 1 s before the first logo,
        // then each logo gets 1 s of fade-in and 2 s of fade-out.
        if (timer <= 0 && actualLogo >= sprites.Length)
        {
            LoadingManager.Instance.LoadMenuFormLoadingScene();
            freeze = true;
        }
        else if (timer <= 0 && !readyToFade)
        {
            readyToFade = true;
            sprites[actualLogo].transform.DOLocalMoveZ(4f, animationDuration);
            sprites[actualLogo].DOColor(new Color(1, 1, 1, 1), FadeDelay);
            timer = FadeDelay;
        }
        else if (timer <= 0 && readyToFade)
        {
            readyToFade = false;
            sprites[actualLogo].DOColor(new Color(1, 1, 1, 0), animationDuration - FadeDelay);
            timer = animationDuration - FadeDelay;

            actualLogo++;
        }
    }
}
