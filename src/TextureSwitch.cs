/*
 * Sets this mesh's texture to the one at the current language's enum index and falls back to the
 * first; reading material gives this renderer its own material instance.
 */
using UnityEngine;

public class TextureSwitch : MonoBehaviour
{
	private void Start()
	{
		this.rend = base.GetComponent<MeshRenderer>();
		if ((int)GameTextManager.Instance.currentLanguage >= this.textures.Length)
		{
			this.rend.material.mainTexture = this.textures[0];
			return;
		}
		this.rend.material.mainTexture = this.textures[(int)GameTextManager.Instance.currentLanguage];
	}

	public Texture2D[] textures;

	private MeshRenderer rend;
}
