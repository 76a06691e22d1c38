/*
 * Renders screenshots from a dedicated camera and converts them to and from base64 JPEG strings.
 * Start fixes the camera's render texture at 1200 pixels wide, with a height that keeps the
 * screen's aspect. Each capture enables the camera, copies the main camera's orthographic size,
 * reads the image and disables the camera again. The receiver overload hands the encoded image on,
 * and GetHash ties a screenshot to the current user id.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Social;
using GalsaNia.Quatatia.User;
using System;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Social.Scripts {
    /// <summary>
    /// Utility class for creating Screenshot
    /// </summary>
    public class ScreenshotUtil : MonoBehaviour
    {
        const int FixedWidth = 1200;

        public Camera ScreenShotCam;
        public RenderTexture ScreenshotTexture;

        /// <summary>
        /// Set in Awake, so it points to the instance that woke last.
        /// </summary>
        public static ScreenshotUtil Instance { get; private set; }

        /// <summary>
        /// When false, captures return a new blank texture of the target size instead of rendering
        /// the camera.
        /// </summary>
        public bool EnableLiveScreenshots = false;

        public void TryOpenCamera()
        {
            // Goes through the manager, so its screenshottingEnabled check decides whether the
            // overlay opens.
            ServiceLocator.Instance.GetService<FacebookIntegrationManager>().TakeScreenshot();
        }

        public void TakeScreenshot(IScreenshotReciver reciver)
        {
            ScreenShotCam.gameObject.SetActive(true);
            ScreenShotCam.orthographicSize = Camera.main.orthographicSize;
            ScreenShotCam.fieldOfView = Camera.main.fieldOfView;

            Texture2D screenshot = GetScreenshotWithCurrentSettings();
            ScreenShotCam.gameObject.SetActive(false);

            // The image is JPEG-encoded and then base64-encoded, the form the receiver and the
            // share popup work with.
            string base64 = ScreenshotUtil.EncodeTexture(screenshot);
            reciver.ReciveScreenshot(base64);
        }

        public Texture2D TakeScreenshot()
        {
            ScreenShotCam.gameObject.SetActive(true);
            ScreenShotCam.orthographicSize = Camera.main.orthographicSize;

            Texture2D screenshot = GetScreenshotWithCurrentSettings();
            ScreenShotCam.gameObject.SetActive(false);
            return screenshot;
        }

        private Texture2D GetScreenshotWithCurrentSettings()
        {
            Texture2D screenshot = null;

            if (EnableLiveScreenshots)
            {
                screenshot = MiscUtils.CaptureImage(ScreenShotCam, ScreenShotCam.targetTexture.width, ScreenShotCam.targetTexture.height);
            }
            else
            {
                screenshot = new Texture2D(ScreenShotCam.targetTexture.width, ScreenShotCam.targetTexture.height);
            }

            return screenshot;
        }

        public static string EncodeTexture(Texture2D tex)
        {
            return Convert.ToBase64String(tex.EncodeToJPG());
        }

        public static Texture2D DecodeTexture(string base64)
        {
            // The 1-by-1 size is only a starting point; LoadImage resizes the texture to match the
            // decoded image.
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(Convert.FromBase64String(base64));
            return tex;
        }

        public static string GetHash(string base64)
        {
            string name = (string) ServiceLocator.Instance.GetService<IUserManager>().User.Id;
            // Prefixing the user id makes the same image hash differently for different users.
            return MiscUtils.GetSha1Hash(name + base64 + "YOUR_HASH_SALT");
        }

        // Use this for initialization
        private void Awake()
        {
            Instance = this;  
        }

        void Start()
        {
            if (ScreenShotCam.targetTexture == null)
            {
                ScreenShotCam.targetTexture = new RenderTexture(0, 0, 0);
            }

            ScreenShotCam.targetTexture.width = FixedWidth;
            // Multiplying before dividing keeps integer precision: a 1920 by 1080 screen gives
            // 1080 * 1200 / 1920 = 675.
            ScreenShotCam.targetTexture.height = Screen.height * FixedWidth / Screen.width;
            ScreenShotCam.targetTexture.depth = 16;

            ScreenShotCam.gameObject.SetActive(false);
        }
    }
}
