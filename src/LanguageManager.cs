using UnityEngine;
using System.Collections;

/// <summary>
/// Texts of the chosen language (EN, RU, ZH-cn) from Resources/strings/&lt;id&gt;.json, one JSON
/// object key -> text (every file holds every key); an unknown key gives itself.
/// </summary>
public class LanguageManager : ScriptableObject
{
	private static LanguageManager instance = null;
	private static readonly string[] languages = { "EN", "RU", "ZH-cn" };

	private string languageId = "EN";
	private Hashtable texts;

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
		languageId = id;
		texts = loadTexts(id);
	}

	public static string getLanguageID()
	{
		return instance != null ? instance.languageId : "EN";
	}

	public static string getText(string key)
	{
		if (instance != null && key != null && instance.texts.ContainsKey(key))
			return (string)instance.texts[key];
		return key;
	}

	private static Hashtable loadTexts(string id)
	{
		TextAsset asset = Resources.Load("strings/" + id, typeof(TextAsset)) as TextAsset;
		if (asset == null) {
			Debug.LogWarning("LanguageManager: no strings for " + id);
			return new Hashtable();
		}
		return MiniJsonExtensions.hashtableFromJson(asset.text);
	}
}
