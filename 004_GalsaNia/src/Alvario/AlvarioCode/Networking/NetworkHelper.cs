using System;
using System.Net;

namespace Alvario.AlvarioCode.Networking
{
	public static class NetworkHelper
	{
		public static bool IsUrlReachable(string url)
		{
			try
			{
				// Relative strings pass this check, but the Uri constructor then throws and the
				// catch returns false.
				if (!Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute)) return false;
				//Creating the HttpWebRequest
				HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
				//Setting the request timeout, in milliseconds
				request.Timeout = 15000;
				// HEAD fetches headers only; the timeout is 15 seconds.
				request.Method = "HEAD";
				//Getting the Web Response.
				using (var response = (HttpWebResponse)request.GetResponse())
				{
					//Returns TRUE if the Status code == 200
					return (int) response.StatusCode == 200;
				}
			}
			catch (Exception)
			{
				// Errors, timeouts and error statuses all count as unreachable; only status 200
				// returns true.
				return false;
			}
		}
	}
}
