/*
 * Registers the remote calls uploadFacebookScreenshot and likeFacebookPage under the social
 * service. The two wrapper methods throw unconditionally, with messages pointing callers to
 * LikeFacebookPageCommand and UploadFacebookScreenshotCommand.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Social
{
    public class SocialService : BaseService
    {
        public UpJsonCall<JToken> likeFacebookPage;
        public UpJsonCall<JToken> uploadFacebookScreenshot;

        public SocialService(IRemoteServices remoting) : base(remoting, "social")
        {
            // Each call is bound to this service under its remote method name.
            uploadFacebookScreenshot = new UpJsonCall<JToken>(this, "uploadFacebookScreenshot");
            likeFacebookPage = new UpJsonCall<JToken>(this, "likeFacebookPage");
        }

        public void LikeFacebookPage(string token)
        {
            throw new System.Exception("Dont use Services for Wonderland, use LikeFacebookPageCommand");
        }

        public void UploadFacebookScreenshot(string token, string data, string msg, string hash)
        {
            throw new System.Exception("Dont use Services for Wonderland, use UploadFacebookScreenshotCommand");
        }
    }
}
