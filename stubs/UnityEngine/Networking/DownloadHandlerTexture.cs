// Stands in for the Unity engine: texture downloads (UnityWebRequest.GetTexture, DownloadHandlerTexture, WWW.texture).
namespace UnityEngine.Networking
{
    public partial class UnityWebRequest
    {
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            return new UnityWebRequest(uri, "GET", null, null, new DownloadHandlerTexture());
        }
    }

    /// <summary>Turns the downloaded bytes into a Texture2D holding the image.</summary>
    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        protected internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            texture = Texture2D.FromImage(bytes);
        }
    }
}

namespace UnityEngine
{
    public partial class WWW
    {
        private Texture2D _texture;

        /// <summary>The downloaded image as a texture, made once the download is done.</summary>
        public Texture2D texture
        {
            get
            {
                if (!isDone) return new Texture2D(2, 2);
                return _texture ?? (_texture = Texture2D.FromImage(bytes));
            }
        }
    }
}
