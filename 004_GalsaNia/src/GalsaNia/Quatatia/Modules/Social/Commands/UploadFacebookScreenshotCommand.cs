/*
 * Command that uploads an encoded screenshot with its token, hash and share text under the name
 * "uploadFacebookScreenshot". Its local step adds one to the "social_screenshots" statistic.
 */
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Social;
using System.Collections.Generic;
#pragma warning disable 0414

namespace GalsaNia.Quatatia.Modules.Social.Commands
{
    public class UploadFacebookScreenshotCommand : AbstractCommand
    {
        private string _hash;
        private string _token;
        private string _shareText;
        private string _encodedScreenshot;

        public UploadFacebookScreenshotCommand(string token, string encodedScreenshot, string shareText, string hash)
        {
            _hash = hash;
            _encodedScreenshot = encodedScreenshot;
            _shareText = shareText;
            _token = token;
        }

        protected override void ExecuteCommand()
        {
            // The count is kept by the local step, separately from the result of the upload.
            _statistics.IncrementStat("social_screenshots", 1);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // These keys are the field names that the command sends in its transfer data.
            data.Add("token", _token);
            data.Add("hash", _hash);
            data.Add("share_text", _shareText);
            data.Add("encoded_screenshot", _encodedScreenshot);
        }

        public override string CommandName
        {
            get { return "uploadFacebookScreenshot"; }
        }
    }
}
