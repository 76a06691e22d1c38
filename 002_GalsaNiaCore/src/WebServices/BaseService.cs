using GalsaNia.Core.Application;

namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// Base of the clients of one server service. Name goes out as the source of each call; the
    /// server's address comes from the config setting "server/url".
    /// </summary>
    public abstract class BaseService : IConfigurable
    {
        private string _serverUrl;

        protected BaseService(IRemoteServices remoteServices, string name)
        {
            RemoteServices = remoteServices;
            Name = name;
        }

        public string Name { get; private set; }

        public IRemoteServices RemoteServices { get; private set; }

        public void Configure(IConfig config)
        {
            _serverUrl = config.GetValue("server/url");
        }

        /// <summary>
        /// The server's address joined with a call's part of the address by one slash; an empty
        /// part gives the server's address itself.
        /// </summary>
        public string BuildUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return _serverUrl;
            }
            if (string.IsNullOrEmpty(_serverUrl))
            {
                return url;
            }
            return _serverUrl.TrimEnd('/') + "/" + url.TrimStart('/');
        }
    }
}
