/*
 * Static entry point for localized text. Services are looked up on first use and cached. Each Get
 * overload builds a token dictionary, and GetReplaced adds player tokens, fetches the string and
 * removes gendered alternatives.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GalsaNia.Quatatia.Services
{
	public static class Loca
	{
		private static ILocalization _loca;

		private static IUserManager _user;

		private static IInstanceManager _instances;

		private static string PlayerPrefsLanguageKey = "WONDER_Language_Key";

		private static IUserManager UserManager
		{
			get
			{
				if (Loca._user == null)
				{
					Loca._user = ServiceLocator.Instance.GetService<IUserManager>();
				}
				return Loca._user;
			}
		}

		private static IInstanceManager InstanceManager
		{
			get
			{
				if (Loca._instances == null)
				{
					Loca._instances = ServiceLocator.Instance.GetService<IInstanceManager>();
				}
				return Loca._instances;
			}
		}

		private static ILocalization _Loca
		{
			get
			{
				if (Loca._loca == null)
				{
					Loca._loca = ServiceLocator.Instance.GetService<ILocalization>();
				}
				return Loca._loca;
			}
		}

		public static bool Exists(string key)
		{
			return Loca._Loca.HasKey(key);
		}

		public static string Get(string key)
		{
			return Loca.GetReplaced(key, null);
		}

		public static string Get(string key, params string[] tokens)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (tokens != null)
			{
				// Tokens come as name, value pairs: Get("k", "count", "3", "item", "key") gives
				// {count: 3, item: key}. An odd count makes tokens[i + 1] throw
				// IndexOutOfRangeException, and a repeated name makes Add throw.
				for (int i = 0; i < tokens.Length; i += 2)
				{
					dictionary.Add(tokens[i], tokens[i + 1]);
				}
			}
			return Loca.GetReplaced(key, dictionary);
		}

		public static string Get(string key, Dictionary<string, string> tokens)
		{
			return Loca.GetReplaced(key, tokens);
		}

		private static string GetReplaced(string key, Dictionary<string, string> tokens = null)
		{
			if (tokens == null)
			{
				tokens = new Dictionary<string, string>();
			}
			else
			{
				// Passing the caller's comparer keeps its key matching, for example
				// case-insensitive.
				tokens = new Dictionary<string, string>(tokens, tokens.Comparer);
			}
			string pattern = null;
			// A copy of the caller's dictionary is used here; "username" and "brotherSisterName"
			// are set on it.
			if (Loca.UserManager != null && Loca.UserManager.User != null)
			{
				// These values overwrite any caller token named "username" or "brotherSisterName".
				tokens["username"] = Loca.UserManager.User.Username;
			}
			if (Loca.InstanceManager != null && Loca.InstanceManager.Main.ParkManager.ParkData != null)
			{
				// Any gender other than Female gets the boy name and the pattern that keeps the
				// first option.
				tokens["brotherSisterName"] = (Loca.InstanceManager.Main.ParkManager.ParkData.Player.Gender != Modules.Player.Gender.Female) ? Loca._Loca.GetString("default_name_boy") : Loca._Loca.GetString("default_name_girl");
				if (Loca.InstanceManager.Main.ParkManager.ParkData.Player.Gender == Modules.Player.Gender.Female)
				{
					// For text "{x|y}" this pattern deletes "{x|" and "}", leaving "y", while the
					// other one deletes "{" and "|y}", leaving "x". Without park data no pattern
					// is set and the braces stay in the text.
					pattern = "(\\{[^|]*\\||\\})";
				}
				else
				{
					pattern = "(\\|[^|]*\\}|\\{)";
				}
			}
			string text = Loca._Loca.GetString(key, tokens);
			if (pattern != null)
			{
				Regex regex = new Regex(pattern);
				text = regex.Replace(text, string.Empty);
			}
			return text;
		}
	}
}
