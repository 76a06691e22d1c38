/*
 * Boots the game from a Unity component and drives it from start-up to login and restart. On Awake
 * it loads the text config, builds the service manager, registers the resource loaders and starts
 * loading the init manifest. On Start it sets up touch input, subscribes to bus messages and
 * starts version validation. A valid version leads to login: either automatically with the default
 * device entry, or through a debug selection list drawn in OnGUI. Login then leads to
 * InitializeAll. Terminate messages show error popups whose buttons restart by logging in again,
 * and the _error flag makes the next Update deinitialize the application.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GalsaNia.Code.Scripts.DebugView;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Atmo;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Login;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.WebServices;
using UnityEngine;
using UnityEngine.EventSystems;
using LogType = UnityEngine.LogType;
using Debug = UnityEngine.Debug;
using Logger = GalsaNia.Core.Utils.Logger;
using Terrain = GalsaNia.Quatatia.Terrain.Terrain;

public class Bootstrap : MonoBehaviour, ICoroutineStarter
{
    public const string APPLE_ID = "APPLE_APP_ID_PLACEHOLDER";
    public const string ANDROID_ID = "com.example.app";

    /// <summary>
    /// Name of the vendor (device) login entry. GetDefaultLoginData finds the default by this name,
    /// and OnAllUsersReceived appends an entry with it, so the fallback login exists in both the
    /// built-in and the server-built list.
    /// </summary>
    private const string DEFAULT_LOGIN_DATA_NAME = "Mit Gerät einloggen";
    /// <summary>
    /// Looked up only once, in Create, which then renames the entry to include its identifier.
    /// </summary>
    private const string WITH_ID_LOGIN_DATA_NAME = "Login With Unique Id";

    /// <summary>
    /// Passed to IUserManager.ValidateVersion. If the reply says the version is invalid, a popup
    /// appears whose only button quits the application.
    /// </summary>
    public static readonly System.Version GameVersion = new System.Version(0, 19, 2);
    /// <summary>
    /// Set on the WWWResourceLoader in RegisterResourceLoaders before Configure is called on it.
    /// </summary>
    public static readonly int ResourceVersion = 69;

    /// <summary>
    /// Chosen in Create from debug/showlogin and debug/getServerLogins. None logs in automatically
    /// after version validation. Basic shows the built-in list. Server replaces that list with
    /// users fetched from the server.
    /// </summary>
    private enum LoginSelectionType
    {
        None,
        Basic,
        Server,
    }

    private LoginSelectionType _loginType = LoginSelectionType.None;

    // Touch input module
    public TouchInputModule TouchInput;
    // Standalone input module
    public StandaloneInputModule MouseInput;

    // Loading Screen Overlay
    public GameObject LoadingScreenOverlay;

    /// <summary>
    /// Created in Create and also stored as ServiceLocator.Instance, so lookups through either one
    /// reach the same manager.
    /// </summary>
    private ServiceManager _serviceLocator;

    private IMessageBus _eventBus;

    private ParkSimulator _parkSimulator;

    private IUpdater _updater;
    private ILocalization _loca;
    private IManifestLoader _manifestLoader;
    private WWWResourceLoader _wwwLoader;
    /// <summary>
    /// Cleared only when the version is reported valid. OnGUI draws no login selection while it is
    /// true.
    /// </summary>
    private bool _validatingGameVersion = true;
    /// <summary>
    /// Cleared by Login and never set again, so the selection screen stops drawing after the first
    /// choice; later restarts reuse _lastLogin instead.
    /// </summary>
    private bool _chooseLogin = true;
    private ServiceConfig _config;
    private LoginSelectionScreen _loginSelection;
    /// <summary>
    /// Built-in list for Basic mode: the first entry logs in by identifier and the last is the
    /// vendor login. In Server mode Create sets it to null until OnAllUsersReceived fills it.
    /// </summary>
    private LoginData[] _logins = new LoginData[]
    {
        new LoginData(WITH_ID_LOGIN_DATA_NAME, string.Empty, false) { identifier="UNIQUE_ID_PLACEHOLDER" },
        new LoginData("Tester_A", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_B", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_C", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_D", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_E", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_F", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_G", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_H", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_I", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester1", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester2", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_J", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_K_LOW", "PASSWORD_PLACEHOLDER", false),
        new LoginData("Tester_K_HIGH", "PASSWORD_PLACEHOLDER", false),
        new LoginData(DEFAULT_LOGIN_DATA_NAME, string.Empty, true),
    };
    /// <summary>
    /// Unscaled time of the last pause; PauseGame compares it on resume to decide whether the
    /// welcome-back popup is due.
    /// </summary>
    private float _AbsentTime;

    /// <summary>
    /// False while a welcome-back popup is open, so repeated resumes do not stack further popups.
    /// </summary>
    private bool _welcomeBackPopupClosed = true;
    private bool _paused;
    /// <summary>
    /// Set by OnAllInitialized; PauseGame ignores all pause changes before then.
    /// </summary>
    private bool _allInitialized;
    private LoginData _lastLogin = null;
    /// <summary>
    /// Set by OnTerminateGame and consumed once by Update, which stops input, publishes
    /// DeInitializeApplicationMessage and clears it. While it is set, further terminate messages
    /// are ignored.
    /// </summary>
    private bool _error;
    /// <summary>
    /// True from the first handled terminate until OnTerminate finishes, so concurrent terminate
    /// messages do not open more popups.
    /// </summary>
    private bool _attemptingRestart;

    private IResourceManager _resourceManager;

    #region Accessors
    public ServiceConfig Config
    {
        get { return _config; }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Returns null when _logins is null (Server mode before the user list arrives) or has no entry
    /// with the default name. OnTerminate checks for that null.
    /// </summary>
    private LoginData GetDefaultLoginData()
    {
        return _logins != null ? _logins.FirstOrDefault(login => login.name == DEFAULT_LOGIN_DATA_NAME) : null;
    }


    /// <summary>
    /// Unity calls Awake before Start, so the services exist when Start looks them up.
    /// </summary>
    private void Awake()
    {
        Create();
    }

    private void Start()
    {
        // Touches produce no simulated mouse events, and only the touch module is enabled and
        // forced active, so UI input arrives through touch handling alone.
        Input.simulateMouseWithTouches = false;

        MouseInput.forceModuleActive = false;
        TouchInput.enabled = true;
        TouchInput.forceModuleActive = true;
        TouchInput.ActivateModule();
        MouseInput.enabled = false;

        Application.targetFrameRate = 30;

        // Subscriptions are made before validation is triggered below, so a reply published during
        // that call is still received.
        _eventBus = _serviceLocator.GetService<IMessageBus>();
        _eventBus.Subscribe<UserLoggedInMessage>(OnLoggedIn);
        _eventBus.Subscribe<TerminateGameMessage>(OnTerminateGame);
        _eventBus.Subscribe<AllInitializedMessage>(OnAllInitialized);
        _eventBus.Subscribe<GameVersionValidatedMessage>(OnGameVersionValidated);
        _eventBus.Subscribe<ServerTimeOutMessage>(OnServerTimeout);

        _parkSimulator = _serviceLocator.GetService<ParkSimulator>();

        UtilService utilService = _serviceLocator.GetService<UtilService>();

        utilService.getLastRecacheDate.OnComplete += getLastRecacheDate_OnComplete;
        utilService.getLastRecacheDate.OnError += getLastRecacheDate_OnError;

        // With caching on, version validation is deferred until the recache key arrives in
        // getLastRecacheDate_OnComplete. If that request fails, its UpJsonCall terminates the game
        // as a communication fault, whose restart logs in again.
        if (DBCache.Instance.CachingEnabled())
        {
            utilService.GetLastRecacheDate();
        }
        else
        {
            _serviceLocator.GetService<IUserManager>().ValidateVersion(GameVersion);
        }
        // Shown on both paths while validation and login run.
        _eventBus.Publish(new ShowLoadingScreenMessage(string.Empty, this, InstanceType.Main));

        // In Server mode the user list is requested here. Until OnAllUsersReceived runs, _logins
        // stays null and OnGUI has nothing to build.
        if (_loginType == LoginSelectionType.Server)
        {
            _eventBus.Subscribe<AllUsersReceivedMessage>(OnAllUsersReceived);
            _serviceLocator.GetService<IUserManager>().GetAllUsers();
        }
    }

    /// <summary>
    /// While the connection is down, the overlay is shown and simulation ticks are paused; a
    /// message with ConnectionEstablished true reverses both.
    /// </summary>
    private void OnServerTimeout(ServerTimeOutMessage obj)
    {

        if (LoadingScreenOverlay != null)
        {
            LoadingScreenOverlay.SetActive(!obj.ConnectionEstablished);
        }

        this._parkSimulator.SimTickPaused = !obj.ConnectionEstablished;
    }

    /// <summary>
    /// Only logs; version validation is not started from here.
    /// </summary>
    private void getLastRecacheDate_OnError(WebError error)
    {
        Logger.Log("Error on preload:" + error.message, LogLevel.ERROR);
    }

    /// <summary>
    /// Stores the server's value as DBCache.CacheVersionKey and only then starts version
    /// validation.
    /// </summary>
    private void getLastRecacheDate_OnComplete(int response)
    {
        DBCache.Instance.CacheVersionKey = response;
        _serviceLocator.GetService<IUserManager>().ValidateVersion(GameVersion);
    }

    /// <summary>
    /// In Basic and Server modes a valid version only clears _validatingGameVersion, which lets
    /// OnGUI draw the selection. In None mode it logs in straight away with the default entry.
    /// </summary>
    private void OnGameVersionValidated(GameVersionValidatedMessage msg)
    {
        if (msg.VersionValid)
        {
            _validatingGameVersion = false;
            if (_loginType == LoginSelectionType.None)
            {
                Login(GetDefaultLoginData());
            }
        }
        else
        {
            _eventBus.Publish(new ShowPopupMessage(this,
                new NotificationConfig(typeof(InvalidGameVersionNotification),
                    new[]
                    {
                        new NotificationButton("OK", delegate { Application.Quit(); }, NotificationButtonType.Blue)
                    },
                    new ErrorNotificationData
                    {
                        Content = "Update available. The installed version is no longer supported. Please make sure, that you are using the latest version of the game.",
                        Title = "Error"
                    })));
        }
    }

    /// <summary>
    /// Overridable so a subclass can supply its own ServiceConfig; Create calls it before the
    /// config text is loaded.
    /// </summary>
    protected virtual ServiceConfig CreateServiceConfig()
    {
        return new ServiceConfig();
    }

    /// <summary>
    /// Config is loaded before the login mode is chosen and services are configured. The Activated
    /// handler is attached before registration and LoadServices, so each activated service gets
    /// hooked up. Loaders are registered before the init manifest loads.
    /// </summary>
    protected virtual void Create()
    {
        RegisterForErrors();
        BinarySerializationRegistration.RegisterBinaryFormatters();

        // In the editor a config.local resource, when present, takes precedence; builds always use
        // config.
        TextAsset baseConfig = Resources.Load<TextAsset>("config.local");
        TextAsset mainConfig = (Application.isEditor && baseConfig != null) ? baseConfig : Resources.Load<TextAsset>("config");

        _config = CreateServiceConfig();
        _config.LoadConfig(mainConfig.text);

        // Debug components are added for debug builds, or when debug/testerversion is exactly
        // "true".
        if (Debug.isDebugBuild || (_config.HasValue("debug/testerversion") && _config.GetValue("debug/testerversion") == "true"))
        {
            Debugging logger = gameObject.AddComponent<Debugging>();
            DebugView debugView = gameObject.AddComponent<DebugView>();
            logger.DebugConsole = _config.GetValue("debug/console") == "true";
            logger.ExtendedInfo = _config.GetValue("debug/extended") == "true";
        }

        // Example: showlogin "true" with getServerLogins "true" gives Server; showlogin "true"
        // without getServerLogins gives Basic; any other showlogin value leaves None, whatever
        // getServerLogins says.
        bool showLogin = _config.GetValue("debug/showlogin") == "true";
        bool useServerLogins = false;
        if (_config.HasValue("debug/getServerLogins"))
        {
            useServerLogins = (_config.GetValue("debug/getServerLogins") == "true");
        }
        if (showLogin)
        {
            _loginType = useServerLogins ? LoginSelectionType.Server : LoginSelectionType.Basic;
        }

        // In Server mode the built-in list is dropped. Otherwise the identifier entry takes
        // debug/identifier when configured and its name shows it, e.g. identifier "x1" gives
        // "Login With Unique Id (x1)".
        LoginData dataWithId = null;
        if (_loginType == LoginSelectionType.Server)
        {
            _logins = null;
        }
        else
        {
            dataWithId = _logins.FirstOrDefault(l => l.name == WITH_ID_LOGIN_DATA_NAME);
        }

        if (dataWithId != null)
        {
            if (_config.HasValue("debug/identifier"))
                dataWithId.identifier = _config.GetValue("debug/identifier");

            dataWithId.name = string.Format("{0} ({1})", dataWithId.name, dataWithId.identifier);
        }


        _serviceLocator = new ServiceManager();
        ServiceLocator.Instance = _serviceLocator;
        _serviceLocator.Activated += ServiceLocator_Activated;

        // Both instances are components on this GameObject; the coroutine starter is this
        // Bootstrap itself.
        _serviceLocator.RegisterInstance<IWebMessageQueue>("WebMessageQueue", GetComponent<UniWebMessageQueue>());
        _serviceLocator.RegisterInstance<ICoroutineStarter>(this);

        // These three singletons are bound to objects already present in the scene, found with
        // FindObjectOfType.
        _serviceLocator.RegisterSingleton<ITerrain, Terrain>(null, FindObjectOfType<Terrain>());
        _serviceLocator.RegisterSingleton<IAtmoManager, AtmoManager>(null, FindObjectOfType<AtmoManager>());
        _serviceLocator.RegisterSingleton<IProductsInParkManager, ProductsInParkManager>(null, FindObjectOfType<ProductsInParkManager>());

        // The config registers the remaining services and the manifest loaders before LoadServices
        // runs; the cached services are fetched only afterwards.
        _config.ConfigureServiceLocator(_serviceLocator);
        _config.RegisterManifestLoaders(_serviceLocator);
        _serviceLocator.LoadServices();

        _updater = _serviceLocator.GetService<IUpdater>();
        _loca = _serviceLocator.GetService<ILocalization>();
        _manifestLoader = _serviceLocator.GetService<IManifestLoader>();

        RegisterResourceLoaders(_serviceLocator);
        LoadInitManifest();
    }

    /// <summary>
    /// Here locator, _serviceLocator and ServiceLocator.Instance are the same manager, since Create
    /// passes _serviceLocator. The WWW loader receives ResourceVersion before Configure, then sits
    /// under the "cdn" key next to the two Resources-based loaders.
    /// </summary>
    private void RegisterResourceLoaders(IServiceLocator locator)
    {
        _resourceManager = _serviceLocator.GetService<IResourceManager>();
        _wwwLoader = GetComponent<WWWResourceLoader>();
        _wwwLoader.ResourceVersion = ResourceVersion;
        _wwwLoader.Configure(_config);

        _resourceManager.AddResourceLoader("resources", GetComponent<ResourcesResourceLoader>());
        _resourceManager.AddResourceLoader("allresources", GetComponent<AllResourcesResourceLoader>());
        _resourceManager.AddResourceLoader("cdn", _wwwLoader);

        _resourceManager.AddResourceTypeHandler("sound", new SoundResourceTypeHandler(ServiceLocator.Instance.GetService<SoundRepository>()));
        _resourceManager.AddResourceTypeHandler("manifest", _manifestLoader);
        _resourceManager.AddResourceTypeHandler("prefab", new PrefabTypeHandler(ServiceLocator.Instance.GetService<PrefabRepository>()));
        _resourceManager.AddResourceTypeHandler("animations", locator.GetService<AnimationRepository>());
    }

    /// <summary>
    /// Called from Create and again from OnTerminate's fallback restart.
    /// </summary>
    private void LoadInitManifest()
    {
        TextAsset manifest = Resources.Load<TextAsset>("manifest_all");
        _manifestLoader.LoadManifest(manifest.text);
    }

    /// <summary>
    /// Runs for each service the manager activates. An object implementing several of these
    /// interfaces gets every matching hookup. The IInitializable registrations are what
    /// InitializeAll runs after login.
    /// </summary>
    private void ServiceLocator_Activated(object obj)
    {
        IConfigurable configurable = obj as IConfigurable;
        IUpdatable updatable = obj as IUpdatable;
        IInitializable initializable = obj as IInitializable;
        ITemplateRequester templateRequester = obj as ITemplateRequester;

        if (configurable != null)
            configurable.Configure(_config);

        if (updatable != null)
            updatable.SetUpdater(_serviceLocator.GetService<IUpdater>());

        if (initializable != null)
            _serviceLocator.GetService<IInitializer>().RegisterInitializable(initializable);

        if (templateRequester != null)
            _serviceLocator.GetService<ITemplateManager>().RegisterTemplateProvider(templateRequester);
    }

    /// <summary>
    /// Draws only after validation, before any choice, and once preload is done. The screen is
    /// built once, from _logins as it stands. In None mode it never shows, because
    /// OnGameVersionValidated calls Login, which clears _chooseLogin, before the next OnGUI.
    /// </summary>
    private void OnGUI()
    {
        if (!_validatingGameVersion && _chooseLogin && _resourceManager != null && _resourceManager.IsPreloadDone)
        {
            if (_logins != null)
            {
                if (_loginSelection == null)
                {
                    _loginSelection = new LoginSelectionScreen();
                    _loginSelection.Logins = _logins;
                    _loginSelection.OnLogin = Login;
                }
            }
            if (_loginSelection != null)
            {
                _loginSelection.Draw();
            }
        }
    }

    /// <summary>
    /// The call depends on the entry: vendor login first, then identifier, otherwise name and
    /// password. Example: the default entry calls Login(), a server-fetched entry calls
    /// ValidateLogin with its UUid, and an entry with a null identifier sends name and password.
    /// </summary>
    private void Login(LoginData login)
    {
        _chooseLogin = false;
        _lastLogin = login;

        if (login.vendorLogin)
        {
            _serviceLocator.GetService<IUserManager>().Login();
        }
        else if (login.identifier != null)
        {
            _serviceLocator.GetService<IUserManager>().ValidateLogin(login.identifier);
        }
        else
        {
            _serviceLocator.GetService<IUserManager>().ValidateLogin(login.name, login.password);
        }
    }

    private void OnLoggedIn(UserLoggedInMessage message)
    {
        Logger.Log("user logged in");
        _serviceLocator.GetService<IInitializer>().InitializeAll();
    }

    /// <summary>
    /// Each server user becomes an entry with its identifier set, so Login takes the identifier
    /// path; the vendor entry is appended last so a default always exists.
    /// </summary>
    private void OnAllUsersReceived(AllUsersReceivedMessage msg)
    {
        List<LoginData> results = new List<LoginData>();
        foreach (VOUserData user in msg.Users)
        {
            LoginData data = new LoginData(user.Username, string.Empty, false)
            {
                id = user.UserId,
                identifier = user.UUid,
            };

            results.Add(data);
        }
        results.Add(new LoginData(DEFAULT_LOGIN_DATA_NAME, string.Empty, true));

        _logins = results.ToArray();
    }

    /// <summary>
    /// A communication timeout only shows a Try Again popup and returns before the restart guards.
    /// It sets no flags, so it can repeat.
    /// </summary>
    private void OnTerminateGame(TerminateGameMessage message)
    {
        if (message.ErrorType == TerminateError.CriticalCommunicationTimeout)
        {
            _eventBus.Publish(new ShowPopupMessage(this,
                new NotificationConfig(typeof(ErrorNotification),
                    new[] {new NotificationButton("Try Again", OnRetryConnection, NotificationButtonType.Blue)},
                    new ErrorNotificationData
                    {
                        Content = "No connection to server. Check if there is an active connection to the internet and try again.",
                        Title = "Time out",
                        Icon = "fehlt"
                    })));

            return;
        }

        if (_attemptingRestart || _error) return;
        _attemptingRestart = true;


        // Defaults for any error type without its own case below.
        string msg = _loca.GetString("error_main_global_error_text");
        string title = _loca.GetString("general_error");
        string icon = "fehlt";
        string buttonText = _loca.GetString("button_reload_game");
        // A result equal to its key is treated as a missing translation and replaced with English
        // text.
        if (buttonText == "button_reload_game") {
            buttonText = "Restart";
        }

        switch (message.ErrorType)
        {
            case TerminateError.CriticalCommunicationTimeout:
                msg = _loca.GetString("error_communication_timeout");
                if (msg == "error_communication_timeout")
                {
                    msg = "No connection to server. Check if there is an active connection to the internet and try again.";
                }
                title = _loca.GetString("communication_error");
                if (title == "communication_error")
                {
                    title = "Connection problems";
                }
                icon = "fehlt";
                break;
            case TerminateError.ForceRestart:
                msg = _loca.GetString("popup_app_restart_requested_content");
                title = _loca.GetString("popup_app_restart_requested_title");
                break;
            // Maintenance quits on OK and returns before _error is set. No deinitialize follows,
            // and _attemptingRestart stays true, so later terminate messages are ignored.
            case TerminateError.Maintenance:
                msg = _loca.HasKey("error_maintenance_content") ? _loca.GetString("error_maintenance_content") : "Maintenance active, please try again later!";
                title = _loca.HasKey("error_maintenance_title") ? _loca.GetString("error_maintenance_title") : "Maintenance";
                _eventBus.Publish(new CloseCurrentPopupMessage(this, true));
                _eventBus.Publish<ShowLoadingScreenMessage>(new ShowLoadingScreenMessage(string.Empty, this, InstanceType.Main));
                _eventBus.Publish(new ShowPopupMessage(this,
                    new NotificationConfig(typeof(ErrorNotification),
                        new[] { new NotificationButton("OK", OnTerminateQuit, NotificationButtonType.Blue) },
                        new ErrorNotificationData
                        {
                            Content = msg,
                            Title = title,
                            Icon = icon
                        })));
                return;
        }

        // Codes -1 and -2 replace the text, and a server message is appended. Example: code -1
        // with message "X" gives the duplicate-login text, a blank line, then "X".
        if (message.Error != null)
        {
            if (message.Error.code == -1)
            {
                msg = _loca.GetString("error_duplicate_login");
            }
            else if (message.Error.code == -2)
            {
                msg = _loca.GetString("error_no_longer_logged_in");
            }

            if (message.Error.message != null)
            {
                msg = msg + "\n\n" + message.Error.message;
            }
        }

        // Picked up by the next Update, which deinitializes the application.
        _error = true;

        _eventBus.Publish(new CloseCurrentPopupMessage(this, true));
        _eventBus.Publish<ShowLoadingScreenMessage>(new ShowLoadingScreenMessage(string.Empty, this, InstanceType.Main));
        // Without a popup the restart runs automatically through WaitAndTerminate, which is
        // started by name.
        if (message.ShowPopup)
        {
            _eventBus.Publish(new ShowPopupMessage(this,
                new NotificationConfig(typeof(ErrorNotification),
                    new[] { new NotificationButton(buttonText, OnTerminate, NotificationButtonType.Blue) },
                    new ErrorNotificationData
                    {
                        Content = msg,
                        Title = title,
                        Icon = icon
                    })));
        }
        else
        {
            StartCoroutine("WaitAndTerminate");
        }
    }

    /// <summary>
    /// Only resets the remote services' retry counts; no restart or flag change happens here.
    /// </summary>
    private void OnRetryConnection(INotification notification)
    {
        _serviceLocator.GetService<IRemoteServices>().ResetQueueTries();
    }

    /// <summary>
    /// Yielding one frame lets Update see _error and publish DeInitializeApplicationMessage before
    /// the restart logs in again.
    /// </summary>
    private IEnumerator WaitAndTerminate()
    {
        yield return null;
        OnTerminate(null);
    }

    private void OnTerminateQuit(INotification not)
    {
        Application.Quit();
    }

    /// <summary>
    /// Reuses the last login when preload already finished. Otherwise it logs in with the default
    /// entry and reloads the init manifest, or quits when no default exists. Clearing
    /// _attemptingRestart at the end lets later terminate messages be handled again.
    /// </summary>
    private void OnTerminate(INotification notification)
    {
        System.GC.Collect();

        _serviceLocator.GetService<ErrorLogger>().ResetErrorCount();

        if (_lastLogin != null && _resourceManager != null && _resourceManager.IsPreloadDone)
        {
            // Avoid reloading init manifest if we've already succeeded in doing so
            Login(_lastLogin);
        }
        else
        {
            LoginData defaultLogin = GetDefaultLoginData();
            if (defaultLogin != null)
            {
                Login(GetDefaultLoginData());
                LoadInitManifest();
            }
            else
            {
                Application.Quit();
            }
        }

        _attemptingRestart = false;
    }

    /// <summary>
    /// Every service given the updater in ServiceLocator_Activated is ticked with Unity's frame
    /// delta.
    /// </summary>
    private void Update()
    {
        float deltaTime = Time.deltaTime;

        if (_updater != null)
        {
            _updater.Update(deltaTime);
        }
        if (_error)
        {
            Logger.Log("Deinitialize");
            ServiceLocator.Instance.GetService<IInputManager>().StopInputMode(InputModeStop.SloEnded);
            _eventBus.Publish(new DeInitializeApplicationMessage(this));
            _error = false;
        }
    }

    /// <summary>
    /// The cache is written only once everything is initialized, and only with caching enabled.
    /// </summary>
    private void OnAllInitialized(AllInitializedMessage msg)
    {
        _allInitialized = true;
        if (DBCache.Instance.CachingEnabled())
        {
            DBCache.Instance.WriteCache();
        }
    }

    /// <summary>
    /// Focus and pause callbacks both route to PauseGame, whose equality check makes a repeated
    /// state a no-op.
    /// </summary>
    void OnApplicationFocus(bool focused)
    {
        PauseGame(!focused);
    }

    void OnApplicationPause(bool pause)
    {
        PauseGame(pause);
    }

    void PauseGame(bool pause)
    {
        Logger.Log("[Game:b]APP PAUSE STATE = " + pause);
        // The state is logged even when the change is ignored.
        if (_paused == pause || !_allInitialized) return;
        _paused = pause;
        if (!pause)
        {
            Time.timeScale = 1;
            if (_eventBus != null)
            {
                // Any exception from Const.Get falls back to 60. Example: paused at 100 s unscaled
                // and resumed at 170 s shows the popup, since 70 > 60; resuming at 150 s does not.
                float absentMessageTime = -1f;
                try
                {
                    absentMessageTime = Const.Get("absent_message_time");
                }
                catch
                {
                    absentMessageTime = 60;
                }
                if (_welcomeBackPopupClosed && Time.unscaledTime - _AbsentTime > absentMessageTime)
                {
                    _eventBus.Publish<ShowPopupMessage>(new ShowTextMessage(
                            this,
                            "Willkommen zurück!\n\nDas Spiel wurde auf den neusten Stand gebracht.",
                            "Willkommen",
                            "success",
                            null, true, OnWelcomeBackClosed
                        )
                    );
                    _welcomeBackPopupClosed = false;
                }
                _eventBus.Publish(new GameResumedMessage(this));
            }
        }
        else
        {
            // Unscaled time is stored because timeScale 0 freezes scaled time but not unscaled
            // time.
            Time.timeScale = 0;
            _AbsentTime = Time.unscaledTime;
            if (_eventBus != null)
            {
                _eventBus.Publish(new GamePausedMessage(this));
            }
        }
    }

    void OnWelcomeBackClosed(INotification not)
    {
        _welcomeBackPopupClosed = true;
    }

    /// <summary>
    /// Implements ICoroutineStarter. The base call reaches MonoBehaviour's overload; without it,
    /// this method would call itself.
    /// </summary>
    public void StartCoroutine(IEnumerator coroutine)
    {
        base.StartCoroutine(coroutine);
    }

    #endregion
    private void RegisterForErrors()
    {
        Application.logMessageReceived += HandleLog;
    }

    /// <summary>
    /// Only errors and exceptions are forwarded. When Unity passes an empty stack trace, the
    /// current call stack is captured instead.
    /// </summary>
    private void HandleLog(string log, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            _serviceLocator.GetService<ErrorLogger>().LogError(type, log + " " + ((stackTrace == null || stackTrace == string.Empty) ? new StackTrace().ToString() : stackTrace));
        }
    }

    /// <summary>
    /// Explicit interface implementation, so the unqualified call resolves to
    /// MonoBehaviour.StopCoroutine, not to itself.
    /// </summary>
    void ICoroutineStarter.StopCoroutine(IEnumerator coroutine)
    {
        StopCoroutine(coroutine);
    }

}
