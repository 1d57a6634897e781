using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextToTextMesh : MonoBehaviour
{
	public void changeTextInTextMesh()
	{
		Text[] array = UnityEngine.Object.FindObjectsOfType<Text>();
		for (int i = 0; i < array.Length; i++)
		{
			string name = array[i].font.name;
			GameObject gameObject = array[i].gameObject;
			Color color = array[i].color;
			string text = array[i].text;
			Vector2 sizeDelta = array[i].rectTransform.sizeDelta;
			UnityEngine.Object.DestroyImmediate(array[i]);
			int fontIndex = 0;
			switch (name)
			{
			case "CarterOne":
				fontIndex = 0;
				break;
			case "Bellerose":
				fontIndex = 1;
				break;
			case "Strange Tales":
				fontIndex = 2;
				break;
			case "Telegraphem":
				fontIndex = 3;
				break;
			case "Ubble":
				fontIndex = 4;
				break;
			case "alarm clock":
				fontIndex = 5;
				break;
			}
			TextMeshProUGUI textMeshProUGUI = gameObject.AddComponent<TextMeshProUGUI>();
			textMeshProUGUI.rectTransform.sizeDelta = sizeDelta;
			textMeshProUGUI.color = new Color(color.r * this.brightness, color.g * this.brightness, color.b * this.brightness, color.a);
			textMeshProUGUI.alignment = this.options;
			textMeshProUGUI.font = this.assets[fontIndex];
			textMeshProUGUI.fontSize = this.fontSize;
			textMeshProUGUI.text = text;
		}
	}

	public void changeTextMeshInTextMeshGUI()
	{
		TextMeshPro[] array = UnityEngine.Object.FindObjectsOfType<TextMeshPro>();
		for (int i = 0; i < array.Length; i++)
		{
			TMP_FontAsset font = array[i].font;
			float fontSize = array[i].fontSize;
			TextAlignmentOptions alignment = array[i].alignment;
			GameObject gameObject = array[i].gameObject;
			Color color = array[i].color;
			string text = array[i].text;
			Vector2 sizeDelta = array[i].rectTransform.sizeDelta;
			UnityEngine.Object.DestroyImmediate(array[i]);
			UnityEngine.Object.DestroyImmediate(gameObject.GetComponent<MeshRenderer>());
			TextMeshProUGUI textMeshProUGUI = gameObject.AddComponent<TextMeshProUGUI>();
			textMeshProUGUI.rectTransform.sizeDelta = sizeDelta;
			textMeshProUGUI.color = new Color(color.r * this.brightness, color.g * this.brightness, color.b * this.brightness, color.a);
			textMeshProUGUI.font = font;
			textMeshProUGUI.alignment = alignment;
			textMeshProUGUI.fontSize = fontSize * 0.1f;
			textMeshProUGUI.text = text;
		}
	}

	public TMP_FontAsset[] assets;

	public TextAlignmentOptions options;

	public float fontSize = 1f;

	public float brightness = 1f;
}
