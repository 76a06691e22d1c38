/*
 * Draws pins on the UI canvas for every pin provider, driven by messages on the message bus. For
 * each provider it keeps three lists: the Pin objects it has instantiated, the configs currently
 * shown, and the configs waiting in a queue. A config is shown only when no config of the same sub
 * type with a higher depth is already shown; otherwise it waits in the queue. One indicator object
 * is reused per base type. When a pin's pop-out animation finishes, its config is dropped and the
 * deepest queued config is shown. Removing a provider is deferred to Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.EntityHighlighting;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Pins.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public class PinUIRenderManager : MonoBehaviour
    {
        /// <summary>
        /// Set at the end of Start. PinProvider.ShowPin and HidePin read it, so it is null until
        /// this component has started.
        /// </summary>
        public static PinUIRenderManager Instance { get; set; }

        public RectTransform RootCanvasRect;
        public Transform PinLayer;
        public Transform AlwaysVisiblePinLayer;

        public List<StringGameObjectPair> Prefabs;
        public List<Sprite> Sprites;

        /// <summary>
        /// Providers whose indicators are destroyed in the next Update; filled by park switches and
        /// by provider removal.
        /// </summary>
        private List<IPinProvider> _toDelete;

        /// <summary>
        /// For each provider, the Pin components of its instantiated indicators. ShowPin reuses an
        /// existing pin of the same base type, so there is at most one pin per base type.
        /// </summary>
        private Dictionary<IPinProvider, List<Pin>> _providers;
        /// <summary>
        /// Configs currently shown, per provider. ShowPin returns early for a provider missing
        /// here, so ShowNewPin must create the entry first.
        /// </summary>
        private Dictionary<IPinProvider, List<PinConfig>> _visiblePins;
        /// <summary>
        /// Configs that lost to a shown config of the same sub type with equal or higher depth;
        /// ShowNextPinInQueue drains them one at a time.
        /// </summary>
        private Dictionary<IPinProvider, List<PinConfig>> _queuedPins;
        private IMessageBus _messageBus;

        /// <summary>
        /// The dictionaries are created before subscribing, so no handler sees them null; Instance
        /// is set last.
        /// </summary>
        private void Start()
        {
            _providers = new Dictionary<IPinProvider, List<Pin>>();
            _visiblePins = new Dictionary<IPinProvider, List<PinConfig>>();
            _queuedPins = new Dictionary<IPinProvider, List<PinConfig>>();
            _toDelete = new List<IPinProvider>();

            _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
            _messageBus.Subscribe<ShowPinMessage>(OnShowPin);
            _messageBus.Subscribe<HidePinMessage>(OnHidePin);
            _messageBus.Subscribe<HideAllPinsMessage>(OnHideAllPins);
            _messageBus.Subscribe<Messages.PinProviderRemovedMessage>(OnPinProviderRemoved);
            _messageBus.Subscribe<ParkSwitchingMessage>(OnSwitch);
            _messageBus.Subscribe<ShowContextMenuMessage>(OnContextMenuOpened);
            _messageBus.Subscribe<ContextMenuClosedMessage>(OnContextMenuClosed);
            _messageBus.Subscribe<DeInitializeApplicationMessage>(OnDeinit);

            Instance = this;
        }

        /// <summary>
        /// Turns the pin layer back on in case an open context menu left it hidden.
        /// </summary>
        private void OnDeinit(DeInitializeApplicationMessage obj)
        {
            PinLayer.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only marks providers that have an entry in _visiblePins; Update does the destroying.
        /// </summary>
        private void OnSwitch(ParkSwitchingMessage msg)
        {
            foreach (IPinProvider provider in _visiblePins.Keys)
            {
                _toDelete.Add(provider);
            }
        }

        /// <summary>
        /// Destroys the indicators of marked providers outside of message handling. A provider with
        /// an empty pin list keeps its entries, and _queuedPins entries are not removed here.
        /// </summary>
        void Update()
        {
            if (_toDelete.Count > 0)
            {
                foreach (var provider in _toDelete)
                {
                    if (_providers.ContainsKey(provider))
                    {
                        if (_providers[provider].Count > 0)
                        {
                            // Das FlyingPinIndicator-Object kümmert sich selbst um die contained PinUi
                            foreach (var providerPin in _providers[provider])
                            {
                                GameObject parent = providerPin.gameObject.transform.parent.gameObject;
                                // The parent is the indicator instantiated in ShowPin, one per
                                // base type of this provider.
                                Destroy(parent);
                            }

                            // With the entries gone, a later ShowPinMessage from the same provider
                            // starts again with fresh lists through ShowNewPin.
                            _providers.Remove(provider);
                            _visiblePins.Remove(provider);
                        }
                    }
                }

                // The list is cleared only after the loop, because a list cannot change while it
                // is being enumerated.
                _toDelete.Clear();
            }
        }

        /// <summary>
        /// Matches a Prefabs key against the enum name, so PinBaseType.Info matches the key "Info".
        /// Returns null when no pair matches.
        /// </summary>
        private GameObject GetPrefabForBaseType(PinBaseType type)
        {
            var stringGameObjectPair = Prefabs.FirstOrDefault(each => each.key == type.ToString());
            return stringGameObjectPair == null ? null : stringGameObjectPair.gameObject;
        }

        /// <summary>
        /// A config counts as visible when a shown config of the same provider has the same base
        /// type, pin type and icon name. Depth, sub type and offsets are ignored. A provider
        /// without an entry gives false.
        /// </summary>
        public bool IsPinVisible(PinConfig Config)
        {
            return _visiblePins.ContainsKey(Config.PinProvider) &&
                _visiblePins[Config.PinProvider].Exists(each => each.PinBaseType == Config.PinBaseType && each.PinType == Config.PinType && each.IconName == Config.IconName);
        }

        private void ShowPin(PinConfig Config)
        {
            // The provider is not registered yet; ShowNewPin registers it before calling this
            // method.
            if (!_visiblePins.ContainsKey(Config.PinProvider))
            {
                return;
            }

            // Uses the same match as IsPinVisible. A duplicate request is ignored: it is neither
            // shown again nor queued.
            bool alreadyVisible = _visiblePins[Config.PinProvider].Exists(each => each.PinBaseType == Config.PinBaseType && each.PinType == Config.PinType && each.IconName == Config.IconName);

            if (!alreadyVisible)
            {// change highest depth pin, if this new one has a new depth higher than the allready displaying ones
                var pinsOfSubType = _visiblePins[Config.PinProvider].Count(e => e.PinSubType == Config.PinSubType);
                // Per sub type only one config is shown; a new one replaces it when its depth is
                // equal or higher. With a shown depth of 2, a new depth 1 is queued, while
                // depth 2 or 3 takes over.
                if (pinsOfSubType == 0 || _visiblePins[Config.PinProvider].Where(e => e.PinSubType == Config.PinSubType).First().Depth <= Config.Depth)
                {
                    // The shown config of this sub type is hidden without animation and dropped
                    // before the new one is added, so each sub type keeps one shown config.
                    if (_visiblePins[Config.PinProvider].Any(e => e.PinSubType == Config.PinSubType))
                    {
                        var configsOfSubType = _visiblePins[Config.PinProvider].Where(e => e.PinSubType == Config.PinSubType).First();
                        HidePin(configsOfSubType, true); // hide with out animation
                    }

                    _visiblePins[Config.PinProvider].Add(Config);

                    Pin pin;
                    // Indicators are keyed by base type, so a second config of the same base type
                    // reconfigures the existing pin instead of instantiating another one.
                    bool pinForConfigExists = _providers[Config.PinProvider].Exists(each => each.Config.PinBaseType == Config.PinBaseType);

                    if (!pinForConfigExists)
                    {
                        var prefab = GetPrefabForBaseType(Config.PinBaseType);
                        GameObject indicator = Instantiate(prefab);
                        Transform layer = null;
                        // alwaysVisible pins go under AlwaysVisiblePinLayer, which the context
                        // menu handlers never toggle; any other layer value uses PinLayer.
                        switch (Config.Layer)
                        {
                            case PinLayerType.alwaysVisible:
                                layer = AlwaysVisiblePinLayer;
                                break;
                            case PinLayerType.standard:
                            default:
                                layer = PinLayer;
                                break;
                        }
                        // SetParent with worldPositionStays false keeps the prefab's local layout
                        // under the chosen canvas layer.
                        indicator.transform.SetParent(layer, false);
                        indicator.transform.localScale = Vector3.one;
                        // The Pin lives on a child of the indicator and is found even when
                        // inactive. Update and PinTweenComplete rely on pin.transform.parent being
                        // that indicator.
                        pin = indicator.GetComponentInChildren<Pin>(true);
                        _providers[Config.PinProvider].Add(pin);
                    }
                    else
                    {
                        pin = _providers[Config.PinProvider].FirstOrDefault(each => each.Config.PinBaseType == Config.PinBaseType);
                    }


                    pin.Config = Config;
                    pin.PinType = Config.PinType;
                    pin.LifeTime = Config.LifeTime;

                    // The indicator's EntityInfoComponent receives the provider and the offsets
                    // that PinProvider.ShowPin captured.
                    var infoComponent = pin.transform.parent.gameObject.GetComponent<EntityInfoComponent>();

                    infoComponent.ManualOffsetX = Config.OffsetX;
                    infoComponent.ManualOffsetY = Config.OffsetY;
                    infoComponent.RootCanvasRect = RootCanvasRect;
                    infoComponent.InfoProvider = Config.PinProvider;
                    infoComponent.ShowOnScreen = Config.ShowOnScreen;

                    infoComponent.DoKeepInBounds = Config.ShowOffSceen;

                    infoComponent.gameObject.SetActive(true);

                    // The base sprite name is built from the lowercased base type, so Info gives
                    // "pin_info_base". The sprite stays unchanged when no icon is found.
                    Sprite baseSprite = IconUtils.GetIcon(string.Format("pin_{0}_base", Config.PinBaseType.ToString().ToLower()));

                    if (baseSprite != null && pin.BaseImage != null)
                    {
                        pin.BaseImage.sprite = baseSprite;
                    }

                    // A sprite in Sprites named exactly like the pin type takes precedence;
                    // otherwise IconName is looked up, which defaults to the pin type.
                    Sprite iconSprite = Sprites.FirstOrDefault(each => each.name == Config.PinType);
                    if (iconSprite == null)
                    {
                        iconSprite = IconUtils.GetIcon(Config.IconName);
                    }

                    if (iconSprite != null && pin.IconImage != null)
                    {
                        pin.IconImage.sprite = iconSprite;
                    }
                    // The badge shows only for a positive count: 3 shows the badge with 3, while 0
                    // hides it.
                    if (pin.BadgeNumber != null)
                    {
                        pin.BadgeNumber.SetActive(Config.NewIndicatorAmount > 0);
                        pin.BadgeNumber.Count = Config.NewIndicatorAmount;
                    }

                    pin.RemoveOnClick = Config.RemoveOnClick;
                    // Clicks come back to OnPinClicked, which finds the owning provider.
                    pin.Clicked = OnPinClicked;

                    // Without AppearingEffects the pin simply appears and never times out or pops
                    // out.
                    AppearingEffects appearingEffects = pin.gameObject.GetComponent<AppearingEffects>();
                    if (appearingEffects != null)
                    {
                        // The effect must not destroy the pin because the pin is reused;
                        // PinTweenComplete deactivates the indicator instead.
                        appearingEffects.DestroyAfterwards = false;
                        appearingEffects.DisappearedDelegate = PinTweenComplete;

                        // A finite lifetime sets both pop-in and pop-out to half the lifetime,
                        // capped at one second. For example, LifeTime 1.2 gives 0.6 each, and
                        // LifeTime 5 gives 1.0 each. A limit of -1 means no time limit.
                        if (Config.LifeTime != float.PositiveInfinity)
                        {
                            appearingEffects.PopInTime = (Config.LifeTime / 2 < 1.0f) ? (Config.LifeTime / 2) : 1.0f;
                            appearingEffects.PopOutTime = (Config.LifeTime / 2 < 1.0f) ? (Config.LifeTime / 2) : 1.0f;
                            appearingEffects.AppeareanceTimeLimit = Config.LifeTime;
                        }
                        else
                        {
                            appearingEffects.AppeareanceTimeLimit = -1.0f;
                        }
                    }

                    // Init runs after Config is assigned, so subclasses such as ProgressPin can
                    // read Config.Data.
                    pin.Init();

                    pin.gameObject.SetActive(true);

                    if (appearingEffects != null)
                    {
                        appearingEffects.PopIn();
                    }
                }
                else if (!_queuedPins[Config.PinProvider].Contains(Config))
                {
                    // PinConfig does not override Equals, so Contains compares references; a copy
                    // of an already queued config is queued again.
                    _queuedPins[Config.PinProvider].Add(Config);
                }
            }
        }

        private void OnShowPin(ShowPinMessage msg)
        {
            ShowNewPin(msg.Config);
        }

        private void ShowNewPin(PinConfig config)
        {
            // 初めてのりょくいきで_providersとかのデータ構造を初期化する
            if (!_providers.ContainsKey(config.PinProvider))
            {
                _providers[config.PinProvider] = new List<Pin>();
                _visiblePins[config.PinProvider] = new List<PinConfig>();
                _queuedPins[config.PinProvider] = new List<PinConfig>();
            }
            ShowPin(config);
        }

        /// <summary>
        /// Called by AppearingEffects after a pop-out finishes. It deactivates the indicator, drops
        /// the pin's current config from the shown list, and promotes the next queued config of
        /// that provider.
        /// </summary>
        private void PinTweenComplete(MonoBehaviour mb)
        {
            Pin pin = mb.gameObject.GetComponent<Pin>();

            pin.transform.parent.gameObject.SetActive(false);

            RemovePinTypeEntry(pin.Config);
            ShowNextPinInQueue(pin.Config.PinProvider);
        }

        private void OnHidePin(HidePinMessage msg)
        {
            HidePin(msg.Config);
        }

        /// <summary>
        /// Acts on every pin of the provider whose current config has the same pin type; the base
        /// type is not compared. An immediate hide, or a pin already inactive in the hierarchy,
        /// skips the pop-out, so PinTweenComplete does not run and the queue does not advance. Once
        /// immidiate turns true for one pin, it stays true for the rest of the loop.
        /// </summary>
        private void HidePin(PinConfig config, bool immidiate = false)
        {
            if (_providers.ContainsKey(config.PinProvider))
            {
                foreach (Pin pin in _providers[config.PinProvider])
                {
                    if ((pin.Config.PinType == config.PinType) && (pin != null))
                    {
                        immidiate = immidiate || (!pin.gameObject.activeInHierarchy);

                        AppearingEffects appearingEffects = pin.GetComponent<AppearingEffects>();

                        if (appearingEffects != null && !immidiate)
                        {
                            // A pin that is already closing is left alone, so its pop-out does not
                            // restart.
                            if (!appearingEffects.IsClosing())
                            {
                                appearingEffects.PopOut();
                            }
                        }
                        else
                        {
                            pin.gameObject.SetActive(false);
                        }
                    }
                }

                // The config entry is removed at once, even while a pop-out is still running.
                RemovePinTypeEntry(config);
            }
        }

        /// <summary>
        /// The guard matches on pin type only, but removal also requires the same base type. A
        /// config with the same type but a different base type therefore stays.
        /// </summary>
        private void RemovePinTypeEntry(PinConfig config)
        {
            if (_providers.ContainsKey(config.PinProvider) && _visiblePins[config.PinProvider].Exists(each => each.PinType == config.PinType))
            {
                _visiblePins[config.PinProvider].RemoveAll(each => each.PinType == config.PinType && each.PinBaseType == config.PinBaseType);
            }
        }

        /// <summary>
        /// Searches all providers for the clicked pin. The owning provider is notified first, then
        /// PinClickedMessage is published, then the pin hides if RemoveOnClick is set. Returns
        /// false for a pin this manager did not create.
        /// </summary>
        private bool OnPinClicked(Pin pin)
        {
            foreach (KeyValuePair<IPinProvider, List<Pin>> pair in _providers)
            {
                foreach (Pin providerPin in pair.Value)
                {
                    if (providerPin == pin)
                    {
                        pair.Key.PinClicked(pin.Config);
                        _messageBus.Publish(new PinClickedMessage(this, pin.PinType));
                        if (pin.RemoveOnClick)
                        {
                            HidePin(pin.Config);
                        }
                        return true;
                    }
                }
            }

            // nothing clicked, nothing happened
            return false;
        }

        /// <summary>
        /// Deferred: the provider's indicators are destroyed in the next Update. Providers this
        /// manager does not know are ignored.
        /// </summary>
        private void OnPinProviderRemoved(Messages.PinProviderRemovedMessage msg)
        {
            if (_providers.ContainsKey(msg.Provider))
            {
                _toDelete.Add(msg.Provider);
            }
        }

        private void OnHideAllPins(HideAllPinsMessage msg)
        {
            HideAllPins(msg.Provider);
        }

        /// <summary>
        /// Pops out or deactivates each active pin and empties the shown list; inactive pins are
        /// skipped. Queued configs stay, and each finished pop-out calls PinTweenComplete, which
        /// can then show one of them.
        /// </summary>
        private void HideAllPins(IPinProvider provider)
        {
            if (_providers.ContainsKey(provider))
            {
                foreach (var pin in _providers[provider])
                {
                    if (pin.gameObject.activeInHierarchy)
                    {
                        AppearingEffects appearingEffects = pin.GetComponent<AppearingEffects>();

                        if (appearingEffects != null)
                        {
                            if (!appearingEffects.IsClosing())
                            {
                                appearingEffects.PopOut();
                            }
                        }
                        else
                        {
                            pin.gameObject.SetActive(false);
                        }
                    }
                }

                _visiblePins[provider].Clear();
            }
        }

        /// <summary>
        /// OrderBy is stable and Last takes the highest depth, so among equal depths the latest
        /// queued config wins: queued depths 1, 3, 3 pick the second 3. ShowPin may queue it again
        /// if a deeper config of its sub type is still shown.
        /// </summary>
        private void ShowNextPinInQueue(IPinProvider pinProvider)
        {
            // check queue and show next events with highest depth
            if (_queuedPins.ContainsKey(pinProvider))
            {
                var order = _queuedPins[pinProvider].OrderBy(each => each.Depth);
                if (order.Count() > 0)
                {
                    var newClosestPin = order.Last();
                    _queuedPins[pinProvider].Remove(newClosestPin);
                    ShowPin(newClosestPin);
                }
            }
        }

        private void OnContextMenuClosed(ContextMenuClosedMessage obj)
        {
            PinLayer.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only PinLayer is hidden while a context menu is open; AlwaysVisiblePinLayer stays
        /// visible.
        /// </summary>
        private void OnContextMenuOpened(ShowContextMenuMessage obj)
        {
            PinLayer.gameObject.SetActive(false);
        }
    }
}
