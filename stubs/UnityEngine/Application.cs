// Stands in for the Unity engine: Application, the running player's settings and log event.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Fixed values: in Unity isEditor is true inside the editor and isPlaying is false in edit
        /// mode, but this stub always acts as a running player.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The desktop player of the operating system the stand-in runs on.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
                    : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>UnityHost.PersistentDataPath, else the folder "persistent" beside the program; made on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                return Directory.CreateDirectory(UnityHost.PersistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "persistent")).FullName;
            }
        }

        /// <summary>
        /// This is the program's own folder with any trailing slash removed, while Unity's player
        /// returns its separate data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>The language of the current UI culture, Unknown when it has no entry.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                if (culture.Name.StartsWith("zh")) return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                while (!culture.IsNeutralCulture && culture.Parent != culture && culture.Parent != CultureInfo.InvariantCulture) culture = culture.Parent;
                SystemLanguage lang;
                string first = culture.EnglishName.Split(' ', '(')[0];
                return Enum.TryParse(first, out lang) ? lang : SystemLanguage.Unknown;
            }
        }

        /// <summary>Ends UnityHost.Run after the current frame.</summary>
        public static void Quit() { UnityHost.QuitRequested = true; }

        /// <summary>Nothing is opened.</summary>
        public static void OpenURL(string url) { }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            targetFrameRate = -1;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        OSXDashboardPlayer,
        WindowsEditor,
        IPhonePlayer,
        PS3,
        XBOX360,
        Android,
        LinuxPlayer,
        WebGLPlayer
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
}
