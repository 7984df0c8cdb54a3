using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Texts of the chosen language (EN, RU, ZH-cn) from Resources/strings/&lt;id&gt;.json, one JSON
/// object key -> text; a key the language lacks falls back to EN, an unknown key to itself.
/// </summary>
public class LanguageManager : ScriptableObject
{
	private static LanguageManager instance = null;
	private static readonly string[] languages = { "EN", "RU", "ZH-cn" };

	private string languageId = "EN";
	private Dictionary<string, string> texts;
	private Dictionary<string, string> textsEN;

	public static LanguageManager Instance
	{
		get { return instance; }
	}

	void OnEnable()
	{
		instance = this;
		setLanguage("EN");
	}

	public static void setSystemLanguage()
	{
		if (instance == null) return;
		SystemLanguage lang = Application.systemLanguage;
		instance.setLanguage(lang == SystemLanguage.Russian ? "RU"
			: (lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified || lang == SystemLanguage.ChineseTraditional) ? "ZH-cn" : "EN");
	}

	// null or unknown id: EN
	public void setLanguage(string id)
	{
		if (System.Array.IndexOf(languages, id) < 0) id = "EN";
		if (textsEN == null) textsEN = loadTexts("EN");
		languageId = id;
		texts = (id == "EN") ? textsEN : loadTexts(id);
	}

	public static string getLanguageID()
	{
		return instance != null ? instance.languageId : "EN";
	}

	public static string getText(string key)
	{
		string text;
		if (instance != null && key != null && (instance.texts.TryGetValue(key, out text) || instance.textsEN.TryGetValue(key, out text)))
			return text;
		return key;
	}

	private static Dictionary<string, string> loadTexts(string id)
	{
		TextAsset asset = Resources.Load("strings/" + id, typeof(TextAsset)) as TextAsset;
		if (asset == null) {
			Debug.LogWarning("LanguageManager: no strings for " + id);
			return new Dictionary<string, string>();
		}
		return JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
	}
}
