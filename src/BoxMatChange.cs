/*
 * Puts a texture from mats on the Sprite child's first material, chosen by the parent Ressource's
 * seed modulo the array length: seed 7 with 3 textures picks index 1.
 */
using UnityEngine;
using NewtonVR;

public class BoxMatChange : SpawnableObject {

    public Texture[] mats;

    Renderer _renderer;

	public void setSprite()
    {
        _renderer = transform.Find("Sprite").GetComponent<Renderer>();
        Ressource ressource = transform.parent.GetComponent<Ressource>();
        _renderer.materials[0].mainTexture = mats[ressource.seed % mats.Length];
    }

    public override void Reset()
    {
    }

    public override void ShutDown()
    {
    }
}
