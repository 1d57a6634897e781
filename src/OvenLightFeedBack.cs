/*
 * Mirrors the flow's button each frame: while it is pressed the halo shows with the second
 * texture, otherwise it is hidden and the first texture shows. The halo's active state guards each
 * branch, so textures change only on a switch; textures needs at least two entries.
 */
using UnityEngine;

public class OvenLightFeedBack : MonoBehaviour
{
    public RessourceFlow flow;

    [Space]
    public Renderer halo;
    public Renderer model;

    public Texture2D[] textures;

    // Use this for initialization
    void Start ()
    {
	}

    // Update is called once per frame
    void Update()
    {

        if (flow.buttonPress)
        {
            if (!halo.gameObject.activeInHierarchy)
            {
                halo.gameObject.SetActive(true);
                model.material.mainTexture = textures[1];
            }
        }
        else
        {
            if(halo.gameObject.activeInHierarchy)
            {
                halo.gameObject.SetActive(false);
                model.material.mainTexture = textures[0];
            }
        }
    }
}
