/*
 * Singleton that receives effects over the message bus, queues them and starts every queued effect
 * on each Update. Before starting a visual effect, it parents it to the transform for its layer.
 * It also follows loading screens, window navigation and popups to track effect visibility. It
 * publishes ToggleEffectsMessage only when that visibility changes.
 */
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park.Messages;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
  public class EffectManager : ViewModelBehavior
  {
    /// <summary>
    /// Set in OnAwake; the last instance to wake wins.
    /// </summary>
    private static EffectManager _instance;

    public RectTransform RootCanvasRect;

    public Transform OverlayParent;

    public bool ShowEffectsOverride { get; private set; }

    private PopupManager _popupManager;

    private bool _visible = false;

    private bool _windowOpen = false;

    private bool _loadingScreenActive = false;

    /// <summary>
    /// OnEffect fills this queue and Update drains it, so an effect starts on the next Update after
    /// its message.
    /// </summary>
    private Queue<IEffect> _effects = new Queue<IEffect>();

    public static EffectManager Instance { get { return _instance; } }

    public override void OnAwake()
    {
      base.OnAwake();
      _instance = this;
    }

    protected override void registerServices()
    {
      base.registerServices();

      // Looked up once; OnClosePopup uses it to check for a queued popup.
      _popupManager = GameObject.FindObjectOfType<PopupManager>();

      _bus.Subscribe<ParkMessage>(OnParkInitialized);
      _bus.Subscribe<Navigate>(OnNavigate);
      _bus.Subscribe<PopupClosedMessage>(OnClosePopup);
      _bus.Subscribe<ShowLoadingScreenMessage>(OnShowLoadingScreen);
      _bus.Subscribe<HideLoadingScreenMessage>(OnHideLoadingScreen);
      _bus.Subscribe<EffectMessage>(OnEffect);
    }

    private void OnEffect(EffectMessage msg)
    {
      IEffect effect = msg.Effect;

      // Null effects are dropped.
      if(effect == null)
        return;

      _effects.Enqueue(effect);
    }

    private bool Visible
    {
      get
      {
        return _visible;
      }
      set
      {
        // Publishes only on a change, so two loading-screen messages in a row send a single false.
        if (_visible != value)
        {
          _visible = value;
          _bus.Publish(new ToggleEffectsMessage(this, value));
        }
      }
    }

    private void StartQueuedEffects()
    {
      // Effects start here regardless of Visible; only ToggleEffectsMessage carries the
      // visibility.
      while(_effects.Count > 0)
      {
        IEffect effect = _effects.Dequeue();

        if(effect is IVisualEffect)
        {
          IVisualEffect visualEffect = effect as IVisualEffect;

          Transform parentTransform = null;

          // Other layers, or a null parent field, leave the effect's Parent unchanged.
          switch(visualEffect.Layer)
          {
            case EffectLayer.Ingame:
              parentTransform = RootCanvasRect;
              break;
            case EffectLayer.Overlay:
              parentTransform = OverlayParent;
              break;
          }

          if(parentTransform != null)
            visualEffect.SetParent(parentTransform);
        }
        
        // Start runs after SetParent, because MoveSpriteVisualEffect parents its spawned object to
        // Parent.
        effect.Start();
      }
    }

    private void Update()
    {
      StartQueuedEffects();
    }

    private void OnClosePopup(PopupClosedMessage m)
    {
      // Effects reappear only when no loading screen is active, no window is open and no further
      // popup is queued.
      if (!_loadingScreenActive && !_windowOpen && !_popupManager.HasNext())
      {
        Visible = true;
      }
    }

    private void OnNavigate(Navigate nav)
    {
      if(!_loadingScreenActive)
      {
        // During a loading screen, navigation leaves visibility alone but still updates
        // _windowOpen. Show hides effects, and any other action shows them.
        this.Visible = (nav.Action == NavigateAction.Show) ? false : true;
      }
      _windowOpen = (nav.Action == NavigateAction.Show) ? true : false;
    }

    /// <summary>
    /// Park initialization and hiding the loading screen both clear the loading flag and show
    /// effects.
    /// </summary>
    private void OnParkInitialized(ParkMessage m)
    {
      Visible = true;
      _loadingScreenActive = false;
    }

    private void OnShowLoadingScreen(ShowLoadingScreenMessage m)
    {
      Visible = false;
      _loadingScreenActive = true;
    }

    private void OnHideLoadingScreen(HideLoadingScreenMessage m)
    {
      Visible = true;
      _loadingScreenActive = false;
    }
  }
}
