/*
 * Replaces legacy UI Text components and 3D TextMeshPro components on active objects with
 * TextMeshProUGUI on the same objects, copying the text, size and color, with the color scaled by
 * brightness. Each method reads every property it needs before it removes the old component.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextToTextMesh : MonoBehaviour
{
	public void changeTextInTextMesh()
	{
		Text[] texts = UnityEngine.Object.FindObjectsOfType<Text>();
		for (int i = 0; i < texts.Length; i++)
		{
			string fontName = texts[i].font.name;
			GameObject textObject = texts[i].gameObject;
			Color color = texts[i].color;
			string text = texts[i].text;
			Vector2 sizeDelta = texts[i].rectTransform.sizeDelta;
			// DestroyImmediate removes the component at once, rather than at the end of the frame
			// as Destroy would, so the new component can be added in the same pass.
			UnityEngine.Object.DestroyImmediate(texts[i]);
			int fontIndex = 0;
			// Known font names map to slots in assets; any other font falls back to index 0.
			switch (fontName)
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
			TextMeshProUGUI textMeshProUGUI = textObject.AddComponent<TextMeshProUGUI>();
			textMeshProUGUI.rectTransform.sizeDelta = sizeDelta;
			// RGB is scaled and alpha is kept, e.g. brightness 0.5 turns (1, 0.8, 0.2, 1) into
			// (0.5, 0.4, 0.1, 1).
			textMeshProUGUI.color = new Color(color.r * this.brightness, color.g * this.brightness, color.b * this.brightness, color.a);
			textMeshProUGUI.alignment = this.options;
			textMeshProUGUI.font = this.assets[fontIndex];
			textMeshProUGUI.fontSize = this.fontSize;
			textMeshProUGUI.text = text;
		}
	}

	public void changeTextMeshInTextMeshGUI()
	{
		TextMeshPro[] textMeshes = UnityEngine.Object.FindObjectsOfType<TextMeshPro>();
		for (int i = 0; i < textMeshes.Length; i++)
		{
			TMP_FontAsset font = textMeshes[i].font;
			float fontSize = textMeshes[i].fontSize;
			TextAlignmentOptions alignment = textMeshes[i].alignment;
			GameObject textObject = textMeshes[i].gameObject;
			Color color = textMeshes[i].color;
			string text = textMeshes[i].text;
			Vector2 sizeDelta = textMeshes[i].rectTransform.sizeDelta;
			UnityEngine.Object.DestroyImmediate(textMeshes[i]);
			// The MeshRenderer that drew the 3D text is removed as well.
			UnityEngine.Object.DestroyImmediate(textObject.GetComponent<MeshRenderer>());
			TextMeshProUGUI textMeshProUGUI = textObject.AddComponent<TextMeshProUGUI>();
			textMeshProUGUI.rectTransform.sizeDelta = sizeDelta;
			textMeshProUGUI.color = new Color(color.r * this.brightness, color.g * this.brightness, color.b * this.brightness, color.a);
			textMeshProUGUI.font = font;
			textMeshProUGUI.alignment = alignment;
			// Sizes shrink tenfold, so 36 becomes 3.6.
			textMeshProUGUI.fontSize = fontSize * 0.1f;
			textMeshProUGUI.text = text;
		}
	}

	public TMP_FontAsset[] assets;

	public TextAlignmentOptions options;

	public float fontSize = 1f;

	public float brightness = 1f;
}
