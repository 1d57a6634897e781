/*
 * Shows the sprite at the current language's enum index on this Image, and uses the first sprite
 * when the array is shorter than that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSwitch : MonoBehaviour
{
	private void Start()
	{
		this.rend = base.GetComponent<Image>();
		int languageIndex = (int)GameTextManager.Instance.currentLanguage;
		this.rend.sprite = this.sprites[(languageIndex >= this.sprites.Length) ? 0 : languageIndex];
	}

	public Sprite[] sprites;

	private Image rend;
}
