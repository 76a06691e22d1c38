// The Unity host's part of GalsaNia: the scene's objects that Bootstrap expects, the game server stand-in, the frames.
using System;
using System.IO;
using System.Threading;
using System.Xml;
using Alvario.Modules.Payment;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Atmo;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Dialogues.Scripts;
using GalsaNia.Quatatia.Modules.Extension.Scripts;
using GalsaNia.Quatatia.Modules.Intro;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Scripts.Services;
using GameServer;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Terrain = GalsaNia.Quatatia.Terrain.Terrain;

namespace GalsaNia.Example
{
    /// <summary>
    /// Starts the server stand-in, writes its address into the game's config, lays the scene as
    /// Unity loads it (every object in place before the first Awake; the debug panel and Bootstrap
    /// wake first, since the others use the services that Bootstrap builds) and runs the frames.
    /// </summary>
    public class Host
    {
        public StandInServer Server { get; private set; }

        /// <summary>The game's resources, copied beside the program.</summary>
        public static string ResourcesFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>
        /// A development build (debugBuild) carries the debug panel and prints the game's Logger
        /// through UnityLogger; a release build prints Debug.Log only. debugSwitches names the
        /// config's debug switches that are on (showlogin, getServerLogins...); the others are off.
        /// </summary>
        public void Start(string serverUrl, bool debugBuild = true, params string[] debugSwitches)
        {
            UnityHost.Reset();
            UnityHost.DebugBuild = debugBuild;
            UnityHost.ResourcesFolder = ResourcesFolder;
            // The maker's promotion service, which the cross-promotion's menus ask, is answered by the server stand-in.
            UnityHost.Redirects["https://m.alvario.example/"] = serverUrl;
            WriteConfig(serverUrl, debugSwitches);
            Server = new StandInServer(StandInServer.DefaultDataFolder, serverUrl);
            Server.Start();
            LayScene(debugBuild);
        }

        /// <summary>Runs one frame, then sleeps a moment so that the server's answers can arrive.</summary>
        public void Step()
        {
            UnityHost.Step();
            Thread.Sleep(2);
        }

        /// <summary>Runs frames in real time until the game quits or maxFrames have run.</summary>
        public int Run(int maxFrames)
        {
            return UnityHost.Run(maxFrames, true);
        }

        public void Stop()
        {
            Server.Dispose();
        }

        private static void WriteConfig(string serverUrl, string[] debugSwitches)
        {
            string file = Path.Combine(ResourcesFolder, "config.xml");
            var config = new XmlDocument();
            config.Load(file);
            config.SelectSingleNode("config/server/url").InnerText = serverUrl;
            config.SelectSingleNode("config/cdn/baseurl").InnerText = serverUrl + "cdn/";
            foreach (XmlNode setting in config.SelectNodes("config/debug/*[.='true' or .='false']"))
            {
                setting.InnerText = Array.IndexOf(debugSwitches, setting.Name) >= 0 ? "true" : "false";
            }
            config.Save(file);
        }

        private static void LayScene(bool debugBuild)
        {
            var scene = new GameObject("Scene");
            scene.SetActive(false);
            if (debugBuild)
            {
                Widget(scene, "DebugPanel");
            }
            var events = Child(scene, "EventSystem", typeof(EventSystem), typeof(TouchInputModule), typeof(StandaloneInputModule));
            var game = Child(scene, "Bootstrap", typeof(UniWebMessageQueue), typeof(WWWResourceLoader), typeof(ResourcesResourceLoader),
                typeof(AllResourcesResourceLoader), typeof(DBCache), typeof(UnityLogger), typeof(Bootstrap));
            var bootstrap = game.GetComponent<Bootstrap>();
            bootstrap.TouchInput = events.GetComponent<TouchInputModule>();
            bootstrap.MouseInput = events.GetComponent<StandaloneInputModule>();
            if (debugBuild)
            {
                // The on-screen frame and ping readout; QuickStats finds the monitor beside it.
                Child(scene, "QuickStats", typeof(ConnectionMonitoring), typeof(QuickStats));
            }
            Child(scene, "Terrain", typeof(Terrain));
            Child(scene, "AtmoManager", typeof(AtmoManager));
            var products = Child(scene, "ProductsInParkManager", typeof(ProductsInParkManager)).GetComponent<ProductsInParkManager>();
            products.ProductPrefab = Resources.Load<GameObject>("Prefabs/UI/ProductInPark");
            var extensions = Child(scene, "ExtensionPoints", typeof(ExtensionPointSpawner)).GetComponent<ExtensionPointSpawner>();
            extensions.ExtensionPointPrefab = Resources.Load<GameObject>("Prefabs/Extension/ExtensionPoint");
            Child(scene, "PaymentModule", typeof(PaymentModule));
            var loading = Child(scene, "LoadingScreen", typeof(LoadingScreen)).GetComponent<LoadingScreen>();
            loading.Screen = Child(loading.gameObject, "Screen");
            var sound = Child(scene, "Sound", typeof(SoundConfig), typeof(SoundEnabler)).GetComponent<SoundConfig>();
            sound.MusicAudioSource = Child(sound.gameObject, "Music", typeof(FadingAudioSource)).GetComponent<FadingAudioSource>();
            sound.AmbientLoopAudioSource = Child(sound.gameObject, "Ambient", typeof(SimpleAudioSource)).GetComponent<SimpleAudioSource>();
            // As many effect sources as sounds play together on the game's steps: a collect effect's four plops.
            sound.DefaultAudioSources = new SimpleAudioSource[4];
            for (int i = 0; i < sound.DefaultAudioSources.Length; i++)
            {
                sound.DefaultAudioSources[i] = Child(sound.gameObject, "Effects", typeof(SimpleAudioSource)).GetComponent<SimpleAudioSource>();
            }
            sound.MasterMixer = new AudioMixer();
            Widget(scene, "UI");
            Widget(scene, "Menu");
            var hud = Widget(scene, "Hud");
            bootstrap.LoadingScreenOverlay = hud.transform.Find("ConnectionOverlay").gameObject;
            Widget(scene, "CrossPromotion");
            var intro = Child(scene, "IntroLoader", typeof(IntroLoader)).GetComponent<IntroLoader>();
            intro.IntroSceneName = "Intro";
            intro.HideObjects = new[] { hud };
            LayIntroWhenLoaded();
            Widget(scene, "PlayerPortrait");
            // The world: the cameras, the DPad (which hands its taps to the Overlays' dialogue bubble while a dialogue plays),
            // the navigation reservations and the entities' render components.
            var world = Widget(scene, "World");
            var overlays = Widget(scene, "Overlays");
            world.GetComponentInChildren<DPad>(true).DialogueVM = overlays.GetComponentInChildren<DialogueViewModel>(true);
            // The combat HUD (party rows, the turn's skill choice); it hides the park's bars and menu while it shows.
            var combat = Widget(scene, "Combat");
            combat.GetComponentInChildren<CombatUIControl>(true).ToHide = new[] { scene.transform.Find("Menu").gameObject,
                hud.transform.Find("LevelBar").gameObject, hud.transform.Find("EnergyBar").gameObject, hud.transform.Find("Inventory").gameObject };
            scene.SetActive(true);
        }

        /// <summary>
        /// The Intro scene, which IntroLoader loads for a new player: its widget tree Scene/Intro
        /// (IntroController with the characters, CharacterSelection), taken away when it unloads.
        /// </summary>
        private static void LayIntroWhenLoaded()
        {
            GameObject intro = null;
            SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Intro") intro = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/Intro")); };
            SceneManager.sceneUnloaded += scene => { if (scene.name == "Intro") UnityEngine.Object.DestroyImmediate(intro); };
        }

        /// <summary>A widget tree of the scene, instantiated from its prefab file Scene/&lt;name&gt; in the game's resources.</summary>
        private static GameObject Widget(GameObject parent, string name)
        {
            var widget = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/" + name), parent.transform);
            widget.name = name;
            return widget;
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            foreach (var type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }
    }
}
