// Stands in for the Facebook SDK for Unity: what a login answers.
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public class LoginResult : ILoginResult
    {
        internal LoginResult(string error)
        {
            Error = error;
            RawResult = "{\"error\":\"" + error.Replace("\"", "\\\"") + "\"}";
        }

        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }

        /// <summary>Null, as no login succeeded.</summary>
        public AccessToken AccessToken { get; private set; }
    }

    public class AccessToken
    {
        public string TokenString { get; private set; }
    }
}
