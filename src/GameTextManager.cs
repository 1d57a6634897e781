/*
 * Persistent singleton that loads a semicolon-separated language table into a two-level
 * dictionary, keyed first by entry type and then by id, and answers text lookups from it.
 * SetLanguage must run before any getter, because every lookup reads loadedTab. SetLanguage also
 * picks the size profile and the fallback fonts, and after its first call it raises
 * LanguageChanged. When an entry is missing, the getters return a "Reader: ... failed" string
 * instead of null, and some of them add color tags or language-specific quotes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameTextManager : MonoBehaviour
{
	private void Awake()
	{
		// Forcing en-US here makes number formatting, including string.Format in the getters,
		// independent of the device locale.
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
		Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
		// A later duplicate destroys its own GameObject, so the first instance and its loaded
		// table are the ones that remain.
		if (GameTextManager.Instance != null && GameTextManager.Instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		GameTextManager.Instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public static bool IsSupportedByPlatform(Languages input)
	{
		return true;
	}

	/// <summary>
	/// Maps a language name or locale code to Languages, ignoring case; input must not be null.
	/// Names must match exactly, while codes match on their first two or seven characters. For
	/// example, "fr-CA" gives French through "fr" and "zh-Hant-TW" gives TraditionalChinese through
	/// "zh-hant". Unknown input logs a warning, sets English and returns false.
	/// </summary>
	public static bool TryParse(string input, out Languages output)
	{
		input = input.ToLower();
		// Remove(2) keeps only the first two characters; a string shorter than the prefix gives
		// null, which matches no case.
		string prefix2 = (input.Length >= 2) ? input.Remove(2) : null;
		string prefix7 = (input.Length >= 7) ? input.Remove(7) : null;
		if (input == "french" || prefix2 == "fr")
		{
			output = Languages.French;
		}
		else if (input == "traditionalchinese" || input == "tchinese" || prefix7 == "zh-hant")
		{
			output = Languages.TraditionalChinese;
		}
		else if (input == "chinese" || input == "schinese" || prefix7 == "zh-hans")
		{
			output = Languages.Chinese;
		}
		else if (input == "english" || prefix2 == "en" || prefix2 == "us")
		{
			output = Languages.English;
		}
		else if (input == "japanese" || prefix2 == "ja")
		{
			output = Languages.Japanese;
		}
		else if (input == "korean" || prefix2 == "ko")
		{
			output = Languages.Korean;
		}
		else if (input == "spanish" || prefix2 == "es")
		{
			output = Languages.Spanish;
		}
		else if (input == "russian" || prefix2 == "ru")
		{
			output = Languages.Russian;
		}
		else
		{
			Debug.LogWarningFormat("Language string {0} is not valid.", input);
			output = Languages.English;
			return false;
		}
		if (!GameTextManager.IsSupportedByPlatform(output))
		{
			output = Languages.English;
			return false;
		}
		return true;
	}

	/// <summary>
	/// LanguageTabs and LanguageSizes must be ordered like the Languages enum, since both are
	/// indexed by its integer value.
	/// </summary>
	public void SetLanguage(Languages language)
	{
		this.currentLanguage = language;
		this.loadedTab = this.LoadLanguageTab(this.currentLanguage);
		this.currentLanguageSize = this.LanguageSizes[(int)this.currentLanguage];
		FallBackFonts[] fallbackFontAssets = this.FallbackFontAssets;
		for (int i = 0; i < fallbackFontAssets.Length; i++)
		{
			FallBackFonts fallBackFonts = fallbackFontAssets[i];
			// Fallback entries are matched by name without regard to case, e.g. "japanese" matches
			// Languages.Japanese, and every matching entry is applied.
			if (fallBackFonts.language.ToLower() == language.ToString().ToLower())
			{
				fallBackFonts.Apply(this.baseFontAssets);
			}
		}
		// The first call only marks the manager initialized; later calls raise LanguageChanged so
		// that listeners can refresh their text.
		if (this.Initialized)
		{
			this.LanguageChanged.Invoke();
			return;
		}
		this.Initialized = true;
	}

	public Dictionary<string, Dictionary<string, string>> LoadLanguageTab(Languages language)
	{
		string[] lines = this.LanguageTabs[(int)language].text.Split('\n');
		Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
		for (int i = 1; i < lines.Length; i++)
		{
			string[] fields = lines[i].Split(';');
			if (fields.Length < 3)
			{
				if (lines[i].Length > 0)
				{
					Debug.LogWarningFormat("Missing element in language {0}\n{1}", language, lines[i]);
				}
			}
			else
			{
				string type = fields[0];
				string id = fields[1];
				string value = fields[2];
				Dictionary<string, string> typeEntries;
				if (!dictionary.TryGetValue(type, out typeEntries))
				{
					typeEntries = new Dictionary<string, string>();
					dictionary[type] = typeEntries;
				}
				typeEntries[id] = value;
			}
		}
		return dictionary;
	}

	private string FindInTab(string type, int simpleId)
	{
		return this.FindInTab(type, simpleId.ToString());
	}

	/// <summary>
	/// Returns null when either the type or the id is absent.
	/// </summary>
	private string FindInTab(string type, string id)
	{
		Dictionary<string, string> dictionary;
		string result;
		if (this.loadedTab.TryGetValue(type, out dictionary) && dictionary.TryGetValue(id, out result))
		{
			return result;
		}
		return null;
	}

	public string GetText(string type, int id)
	{
		string text = this.FindInTab(type, id);
		if (text != null)
		{
			return this.EnrichText(text);
		}
		return string.Format("Reader: Get {0} failed", type);
	}

	public string GetText(string type, int id, params object[] values)
	{
		string text = this.FindInTab(type, id);
		if (text != null)
		{
			return string.Format(text, values);
		}
		return string.Format("Reader: Get {0} failed", type);
	}

	public string GetAnnounce(int id)
	{
		string text = this.FindInTab("Announce", id);
		if (text != null)
		{
			return this.EnrichText(text);
		}
		return "Reader: Get announce failed";
	}

	public string GetAnnounce(int id, params object[] values)
	{
		string text = this.FindInTab("Announce", id);
		if (text != null)
		{
			// Color tags are added before formatting, so substituted values are never colored; the
			// tags contain no braces, so the placeholders stay intact.
			return string.Format(this.EnrichText(text), values);
		}
		return "Reader: Get announce failed";
	}

	public string GetTutorial(int id)
	{
		string text = this.FindInTab("Tutorial", id);
		if (text != null)
		{
			return this.AddQuotes(text);
		}
		return "Reader: Get tutorial failed";
	}

	public string GetTutorial(int id, params object[] values)
	{
		string text = this.FindInTab("Tutorial", id);
		if (text != null)
		{
			return this.AddQuotes(string.Format(text, values));
		}
		return "Reader: Get tutorial failed";
	}

	public string GetHint(int id)
	{
		string text = this.FindInTab("Hints", id);
		if (text != null)
		{
			return this.EnrichText(text);
		}
		return "Reader: Get hint failed";
	}

	public string GetHint(int id, params object[] values)
	{
		string text = this.FindInTab("Hints", id);
		if (text != null)
		{
			return string.Format(this.EnrichText(text), values);
		}
		return "Reader: Get hint failed";
	}

	public string GetObjectName(int id)
	{
		string text = this.FindInTab("ObjectName", id);
		if (text != null)
		{
			return text;
		}
		return "Reader: Get object name failed";
	}

	public string GetObjectDescription(int id)
	{
		string text = this.FindInTab("ObjectDescription", id);
		if (text != null)
		{
			return text;
		}
		return "Reader: Get object Description failed";
	}

	public string GetJobName(int prisonID, int jobID)
	{
		// Job names use a composite id: prison 2 and job 5 look up "2_5".
		string text = this.FindInTab("JobName", prisonID.ToString() + "_" + jobID.ToString());
		if (text != null)
		{
			return text;
		}
		return "Reader: Get job name failed";
	}

	public string GetTabletMenuEntry(int id)
	{
		string text = this.FindInTab("TabletMenu", id);
		if (text != null)
		{
			return text;
		}
		return "Reader: Get menu entry failed";
	}

	public string GetGenerique(int id)
	{
		string text = this.FindInTab("Generique", id);
		if (text != null)
		{
			return text;
		}
		return "Reader: Get generique failed";
	}

	/// <summary>
	/// Sorts the "Name" entries by the number before '_' in each id: "1_4" goes to first names,
	/// "2_4" to akas and "3_4" to last names, and other prefixes are ignored. The table must
	/// contain a "Name" type, or the indexer throws.
	/// </summary>
	public void GetAllNames(ref string[] firstNames, ref string[] akas, ref string[] lastNames)
	{
		List<string> firstNameList = new List<string>();
		List<string> akaList = new List<string>();
		List<string> lastNameList = new List<string>();
		foreach (KeyValuePair<string, string> keyValuePair in this.loadedTab["Name"])
		{
			string[] keyParts = keyValuePair.Key.Split('_');
			switch (keyParts[0])
			{
			case "1":
				firstNameList.Add(keyValuePair.Value);
				break;
			case "2":
				akaList.Add(keyValuePair.Value);
				break;
			case "3":
				lastNameList.Add(keyValuePair.Value);
				break;
			}
		}
		firstNames = firstNameList.ToArray();
		akas = akaList.ToArray();
		lastNames = lastNameList.ToArray();
	}

	public Tween DisplayText(string str, TextMeshProUGUI textComponent, float delay = 1.5f)
	{
		// DOText with richText set types the string out over delay seconds and treats tags as
		// markup rather than as typed characters.
		Tween result = textComponent.DOText(str, delay, true, ScrambleMode.None, null);
		result.SetEase(Ease.InOutQuad);
		return result;
	}

	/// <summary>
	/// Reveals one character per step and waits delay after each; whitespace gets a zero wait,
	/// which still yields one frame. For example, "Hi you" at 0.05 waits 0.25 s over its five
	/// letters, plus one frame for the space.
	/// </summary>
	public IEnumerator DisplayTextCoroutine(string str, TextMeshProUGUI textComponent, float delay = 0.05f)
	{
		string displayedString = string.Empty;
		for (int i = 0; i < str.Length; i++)
		{
			float modifier = 0f;
			displayedString += str[i];
			textComponent.text = displayedString;
			if (char.IsWhiteSpace(str[i]))
			{
				modifier = -delay;
			}
			yield return new WaitForSeconds(delay + modifier);
		}
	}

	/// <summary>
	/// Replace is case-sensitive, so the capitalized and lowercase forms need separate passes, and
	/// a word such as "Thumbs" has only its "Thumb" part colored.
	/// </summary>
	private string EnrichText(string str)
	{
		string result = str;
		if (result.Contains("Bobby"))
		{
			result = result.Replace("Bobby", "<color=#ffa500ff>Bobby</color>");
		}
		if (result.Contains("Thumb"))
		{
			result = result.Replace("Thumb", "<color=#0061FFFF>Thumb</color>");
		}
		if (result.Contains("thumb"))
		{
			result = result.Replace("thumb", "<color=#0061FFFF>thumb</color>");
		}
		if (result.Contains("Grab"))
		{
			result = result.Replace("Grab", "<color=#D1FF00FF>Grab</color>");
		}
		if (result.Contains("grab"))
		{
			result = result.Replace("grab", "<color=#D1FF00FF>grab</color>");
		}
		return result;
	}

	/// <summary>
	/// Replaces every "quote" marker with the language's opening mark and appends the closing mark,
	/// so "quoteHello" becomes "Hello" in straight double quotes for English. Text without the
	/// marker is returned unchanged.
	/// </summary>
	private string AddQuotes(string str)
	{
		string result = str;
		if (str.Contains("quote"))
		{
			switch (this.currentLanguage)
			{
			case Languages.Japanese:
			case Languages.TraditionalChinese:
				result = str.Replace("quote", "「");
				result += "」";
				break;
			default:
				result = str.Replace("quote", "\"");
				result += "\"";
				break;
			case Languages.Chinese:
				result = str.Replace("quote", "“");
				result += "”";
				break;
			}
		}
		return result;
	}

	[HideInInspector]
	public static GameTextManager Instance;

	public Languages currentLanguage;

	public LanguageSize currentLanguageSize;

	public TextAsset[] LanguageTabs;

	public LanguageSize[] LanguageSizes;

	public Dictionary<string, Dictionary<string, string>> loadedTab;

	public UnityEvent LanguageChanged;

	public TMP_FontAsset[] baseFontAssets;

	public FallBackFonts[] FallbackFontAssets;

	/// <summary>
	/// False until the first SetLanguage call completes, so the initial load does not raise
	/// LanguageChanged.
	/// </summary>
	private bool Initialized;
}
