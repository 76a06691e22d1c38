/*
 * Maps a Unity system language to a code, giving its own code for six languages (Portuguese gives
 * BR rather than PT) and passing every other language to LanguageHelper's table.
 */
using UnityEngine;

namespace Alvario.Languages
{
	public class AlvarioLanguageHelper
	{
		/// <summary>
		/// For very special cases
		/// Otherwise use LanguageHelper
		/// </summary>
		public static string GetLanguageCode(SystemLanguage language)
		{
			switch (language)
			{
				case SystemLanguage.Czech:
					return "CZ";
				case SystemLanguage.Danish:
					return "DK";
				case SystemLanguage.Greek:
					return "GR";
				case SystemLanguage.Portuguese:
					return "BR";
				case SystemLanguage.Swedish:
					return "SE";
				case SystemLanguage.Vietnamese:
					return "VN";
			}

			return LanguageHelper.GetLanguageCode(language);
		}
	}
}
