/*
 * Chooses the SmartLocalization language from the device system language at startup and falls back
 * to English for anything unmapped. It also registers for language change notifications and
 * removes that registration on destroy if the manager still exists.
 */
using UnityEngine;
using SmartLocalization;
using ArabicSupport;

public class Localization : MonoBehaviour {

	public static Localization instance;

	public Font normalFont;
	public Font specialFont;

	void Start(){
		// Assigned in Start, not Awake, so the field stays null until this object's first frame.
		instance = this;

		var _languageManager = LanguageManager.Instance;
		_languageManager.OnChangeLanguage += OnChangeLanguage;

		string currentSystemLanguage = string.Empty;

		// Only the cases that assign a code select a language; empty cases, Unknown and default
		// leave the string empty.
		switch (Application.systemLanguage) {
			case SystemLanguage.Afrikaans:
				break;
			case SystemLanguage.Arabic:
				currentSystemLanguage = "ar";
				break;
			case SystemLanguage.Basque:
				break;
			case SystemLanguage.Belarusian:
				break;
			case SystemLanguage.Bulgarian:
				break;
			case SystemLanguage.Catalan:
				break;
			// Generic Chinese gets no code and so falls back to English; only Simplified and
			// Traditional are mapped.
			case SystemLanguage.Chinese:
				break;
			case SystemLanguage.ChineseSimplified:
				currentSystemLanguage = "zh-CN";
				break;
			case SystemLanguage.ChineseTraditional:
				currentSystemLanguage = "zh-TW";
				break;
			case SystemLanguage.Czech:
				currentSystemLanguage = "cs";
				break;
			case SystemLanguage.Danish:
				break;
			case SystemLanguage.Dutch:
				currentSystemLanguage = "nl";
				break;
			case SystemLanguage.English:
				currentSystemLanguage = "en";
				break;
			case SystemLanguage.Estonian:
				break;
			case SystemLanguage.Faroese:
				break;
			case SystemLanguage.Finnish:
				break;
			case SystemLanguage.French:
				currentSystemLanguage = "fr";
				break;
			case SystemLanguage.German:
				currentSystemLanguage = "de";
				break;
			case SystemLanguage.Greek:
				break;
			case SystemLanguage.Hebrew:
				break;
			case SystemLanguage.Hungarian:
				break;
			case SystemLanguage.Icelandic:
				break;
			case SystemLanguage.Indonesian:
				currentSystemLanguage = "id";
				break;
			case SystemLanguage.Italian:
				currentSystemLanguage = "it";
				break;
			case SystemLanguage.Japanese:
				currentSystemLanguage = "ja";
				break;
			case SystemLanguage.Korean:
				currentSystemLanguage = "ko";
				break;
			case SystemLanguage.Lithuanian:
				break;
			case SystemLanguage.Latvian:
				break;
			case SystemLanguage.Unknown:
				break;
			case SystemLanguage.Norwegian:
				break;
			case SystemLanguage.Polish:
				currentSystemLanguage = "pl";
				break;
			case SystemLanguage.Portuguese:
				currentSystemLanguage = "pt";
				break;
			case SystemLanguage.Romanian:
				currentSystemLanguage = "ro";
				break;
			case SystemLanguage.Russian:
				currentSystemLanguage = "ru";
				break;
			case SystemLanguage.SerboCroatian:
				break;
			case SystemLanguage.Slovak:
				break;
			case SystemLanguage.Slovenian:
				break;
			case SystemLanguage.Spanish:
				currentSystemLanguage = "es";
				break;
			case SystemLanguage.Swedish:
				currentSystemLanguage = "sv";
				break;
			case SystemLanguage.Thai:
				break;
			case SystemLanguage.Turkish:
				break;
			case SystemLanguage.Ukrainian:
				break;
			case SystemLanguage.Vietnamese:
				currentSystemLanguage = "vi";
				break;
			default:
				break;
		}

		// E.g. a Greek device ends up with "en".
		if (currentSystemLanguage == string.Empty) {
			currentSystemLanguage = "en";
		}

		_languageManager.ChangeLanguage(currentSystemLanguage);
	}
	
	void OnDestroy()
	{
		// HasInstance is checked first so Instance is only touched while a manager exists.
		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	void OnChangeLanguage(LanguageManager thisLanguageManager) {
	}
}
