/*
 * Maps the device language Unity reports to a two-letter code, for example SystemLanguage.German
 * to "de"; any language without a case falls back to "en".
 */
using UnityEngine;

public class UtilInfo {

	public static string GetLanguage() {
		// Reads Application.systemLanguage on every call; nothing is cached here.
		switch (Application.systemLanguage) {
			case SystemLanguage.Afrikaans : return "af";
			case SystemLanguage.Arabic : return "ar";
			case SystemLanguage.Basque : return "eu";
			case SystemLanguage.Belarusian : return "be";
			case SystemLanguage.Bulgarian : return "bg";
			case SystemLanguage.Catalan : return "ca";
			// Chinese gives plain "zh", with no script or region part.
			case SystemLanguage.Chinese : return "zh";
			case SystemLanguage.Czech : return "cs";
			case SystemLanguage.Danish : return "da";
			case SystemLanguage.Dutch : return "nl";
			case SystemLanguage.English : return "en";
			case SystemLanguage.Estonian : return "et";
			case SystemLanguage.Faroese : return "fo";
			// Norwegian maps to "nn", exactly as written. The other side must
			// use the same codes.
			case SystemLanguage.Finnish : return "fi";
			case SystemLanguage.French : return "fr";
			case SystemLanguage.German : return "de";
			case SystemLanguage.Greek : return "el";
			case SystemLanguage.Hebrew : return "he";
			case SystemLanguage.Hungarian : return "hu";
			case SystemLanguage.Icelandic : return "is";
			case SystemLanguage.Indonesian : return "id";
			case SystemLanguage.Italian : return "it";
			case SystemLanguage.Japanese : return "ja";
			case SystemLanguage.Korean : return "ko";
			case SystemLanguage.Latvian : return "lv";
			case SystemLanguage.Lithuanian : return "lt";
			case SystemLanguage.Norwegian : return "nn";
			case SystemLanguage.Polish : return "pl";
			case SystemLanguage.Portuguese : return "pt";
			case SystemLanguage.Romanian : return "ro";
			case SystemLanguage.Russian : return "ru";
			// SerboCroatian is a single enum value and is sent as "sr".
			case SystemLanguage.SerboCroatian : return "sr";
			case SystemLanguage.Slovak : return "sk";
			case SystemLanguage.Slovenian : return "sl";
			case SystemLanguage.Spanish : return "es";
			case SystemLanguage.Swedish : return "sv";
			case SystemLanguage.Thai : return "th";
			case SystemLanguage.Turkish : return "tr";
			case SystemLanguage.Ukrainian : return "uk";
			case SystemLanguage.Vietnamese : return "vi";
		}
		// Reached for every enum value without a case, such as SystemLanguage.Unknown, so the
		// method never returns null.
		return "en";
	}

}
