/*
 * Gives the child named Sprite one of the mats textures, chosen by the parent resource's seed.
 */
using UnityEngine;

public class RandomTextureSprite : SpawnableObject
{
	public void setSprite()
	{
		this._renderer = base.transform.Find("Sprite").GetComponent<Renderer>();
		Ressource ressource = base.transform.parent.GetComponent<Ressource>();
		// A seed of 7 with three textures gives index 1, and the texture goes into material slot
		// 1.
		this._renderer.materials[1].mainTexture = this.mats[(int)(ressource.seed % (uint)this.mats.Length)];
	}

	public override void Reset()
	{
	}

	public override void ShutDown()
	{
	}

	public Texture[] mats;

	private Renderer _renderer;
}
