/*
 * Holds a fixed table from Unity system languages to two-letter codes and answers lookups against
 * it, with the lists of languages and codes. It also finds a culture by name, which it caches.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Alvario.Languages
{
	public class LanguageHelper
	{
		/// <summary>
		/// Codes repeat: Chinese, ChineseSimplified and ChineseTraditional all give ZH, and English
		/// and Unknown both give EN. A code therefore does not lead back to one language, and
		/// GetAvailableLanguageCodes contains duplicates.
		/// </summary>
		private static readonly Dictionary<SystemLanguage, string> Languages = new Dictionary<SystemLanguage, string>
		{
			{SystemLanguage.Afrikaans, "AF"},
			{SystemLanguage.Arabic, "AR"},
			{SystemLanguage.Basque, "EU"},
			{SystemLanguage.Belarusian, "BY"},
			{SystemLanguage.Bulgarian, "BG"},
			{SystemLanguage.Catalan, "CA"},
			{SystemLanguage.Chinese, "ZH"},
			{SystemLanguage.Czech, "CS"},
			{SystemLanguage.Danish, "DA"},
			{SystemLanguage.Dutch, "NL"},
			{SystemLanguage.English, "EN"},
			{SystemLanguage.Estonian, "ET"},
			{SystemLanguage.Faroese, "FO"},
			{SystemLanguage.Finnish, "FI"},
			{SystemLanguage.French, "FR"},
			{SystemLanguage.German, "DE"},
			{SystemLanguage.Greek, "EL"},
			{SystemLanguage.Hebrew, "IW"},
			{SystemLanguage.Hungarian, "HU"},
			{SystemLanguage.Icelandic, "IS"},
			{SystemLanguage.Indonesian, "IN"},
			{SystemLanguage.Italian, "IT"},
			{SystemLanguage.Japanese, "JA"},
			{SystemLanguage.Korean, "KO"},
			{SystemLanguage.Latvian, "LV"},
			{SystemLanguage.Lithuanian, "LT"},
			{SystemLanguage.Norwegian, "NO"},
			{SystemLanguage.Polish, "PL"},
			{SystemLanguage.Portuguese, "PT"},
			{SystemLanguage.Romanian, "RO"},
			{SystemLanguage.Russian, "RU"},
			{SystemLanguage.SerboCroatian, "HR"},
			{SystemLanguage.Slovak, "SK"},
			{SystemLanguage.Slovenian, "SL"},
			{SystemLanguage.Spanish, "ES"},
			{SystemLanguage.Swedish, "SV"},
			{SystemLanguage.Thai, "TH"},
			{SystemLanguage.Turkish, "TR"},
			{SystemLanguage.Ukrainian, "UK"},
			{SystemLanguage.Unknown, "EN"},
			{SystemLanguage.Vietnamese, "VI"},
			{SystemLanguage.ChineseSimplified, "ZH"},
			{SystemLanguage.ChineseTraditional, "ZH"}
		};

        /// <summary>
        /// Returns the two-letter language code (for example ES) of a language (SystemLanguage).
        /// Falls back to EN for languages without a code.
        /// </summary>
		public static string GetLanguageCode(SystemLanguage language)
		{
			return Languages.ContainsKey(language) ? Languages[language] : "EN";
		}

		public static ICollection<SystemLanguage> GetAvailableLanguages()
		{
			return Languages.Keys;
		}

		public static ICollection<string> GetAvailableLanguageCodes()
		{
			return Languages.Values;
		}

		/// <summary>
		/// One field shared by every call to GetDefaultCultureInfo, whatever language that call
		/// passes; the first call that finds a culture sets it.
		/// </summary>
		private static CultureInfo defaultCultureInfo;

		public static CultureInfo GetDefaultCultureInfo(SystemLanguage language)
		{
			if (defaultCultureInfo == null)
			{
				// Looks for the enum's name, for example "French", inside each culture's English
				// name and skips neutral cultures. If nothing matches, FirstOrDefault gives null,
				// the field stays null and the next call searches again.
				defaultCultureInfo = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(c => c.EnglishName.IndexOf(System.Enum.GetName(language.GetType(), language)) != -1 && !c.IsNeutralCulture);
			}
			return defaultCultureInfo;
		}
	}
}
