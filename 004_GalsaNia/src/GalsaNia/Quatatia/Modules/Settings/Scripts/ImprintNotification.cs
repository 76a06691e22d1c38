/*
 * Legal and support popup. The three link properties build an address from the device language
 * code in lower case, and the click handlers open it in the system browser. OnSupportClicked puts
 * the user's support id and level into query parameters. It then builds an MD5 hash over a fixed
 * prefix followed by four of those values, and opens the support page with the joined query, the
 * hash and an isApp flag.
 */
using GalsaNia.Core.Service;
using System.Collections.Generic;
using Alvario;
using Alvario.Crypto;
using UnityEngine;
using System.Linq;
using GalsaNia.Quatatia.User;
using Alvario.Languages;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	public class ImprintNotification : AbstractNotification<StandardNotificationData>
	{
		protected override void ProcessData (StandardNotificationData data)
		{
		}

		public string TermsUrl
		{
			get
			{
				// The language code comes from Application.systemLanguage, so the address follows
				// the device language setting.
				return "https://" + LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower () + ".publisher.example/terms";
			}
		}
		public string DataPrivacyUrl
		{
			get
			{
				return "https://" + LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower () + ".publisher.example/mprivacy";
			}
		}
		public string ImprintUrl
		{
			get
			{
				return "https://" + LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower () + ".publisher.example/imprint";
			}
		}

		public void OnAGBClicked()
		{
			Application.OpenURL(TermsUrl);
		}
		
		public void OnDataProtectionClicked()
		{
			Application.OpenURL(DataPrivacyUrl);
		}
		
		public void OnImprintClicked()
		{
			Application.OpenURL(ImprintUrl);
		}

		public void OnSupportClicked()
		{
			IUser user = _serviceLocator.GetService<IUserManager>().User;

			Dictionary<string, string> parameters = new Dictionary<string, string>
			{
				{ "lang",  string.Empty },
				{ "user", user.SupportId },
				{ "game", "YOUR_GAME_ID" },
				{ "server", string.Empty },
				{ "userlevel", user.CurrentLevel.ToString()},
			};
			// The hash covers lang, user, game and server only; userlevel goes into the query but
			// not into the hash.
			var hash = CryptoHelper.CreateMD5 (string.Format ("YOUR_SUPPORT_SECRET{0}{1}{2}{3}", parameters ["lang"],  parameters["user"], parameters["game"], parameters["server"]));
			var url = string.Empty;
			// Each pair is written as key=value, with "&" added after every pair except the one
			// equal to LastOrDefault, so the query has no trailing "&" before "&hash=" is
			// appended.
			foreach (var item in parameters) 
			{
				url = url + item.Key + "=" + item.Value;
				if(!parameters.LastOrDefault().Equals(item))
				{
					url += "&";
				}	
			}
			Application.OpenURL("https://support.publisher.example/index.php?" + url + "&hash="+ hash +"&isApp=1");
		}
	}
}
