using GalsaNia.Quatatia.Modules.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Tests.Game.Windows
{
    /// <summary>The windows that the scene's Navigator shows, and their controls, as a player finds and uses them.</summary>
    public static class WindowControls
    {
        /// <summary>The shown window of the type, or null.</summary>
        public static T Shown<T>() where T : BaseWindow
        {
            return Object.FindObjectOfType<T>();
        }

        public static void Click(Component window, string path)
        {
            window.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        public static void Switch(Component window, string path)
        {
            var toggle = window.transform.Find(path).GetComponent<Toggle>();
            toggle.isOn = !toggle.isOn;
        }

        public static string Text(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<Text>().text;
        }
    }
}
