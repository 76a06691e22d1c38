// Stands in for UnityHTTP: its Request class, of which the game uses only the shared cookie jar.
using System.Net;

namespace HTTP
{
    public class Request
    {
        /// <summary>Cookies shared by every request; the game swaps in an empty jar to end a session.</summary>
        public static CookieContainer cookies = new CookieContainer();
    }
}
