/*
 * Shows and hides UI windows kept as children of this object in response to Navigate messages. A
 * window is found by a component name taken from the message's ScreenType. If no child has it, the
 * prefab is loaded from Resources, parented here inactive, and the navigation is replayed. Mode
 * flags then set the modal overlay and place the inventory and balance canvases above or below the
 * window canvas. _toNavigate holds the request in flight and _currentNavigate the shown one, which
 * OnPopupClosed uses to reapply the mode.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Navigator;
using GalsaNia.Quatatia.Modules.Navigator.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Navigator : MonoBehaviour
{
    /// <summary>
    /// Closing a window destroys a child once this many children exist.
    /// </summary>
    public const int MAX_WINDOWS_IN_CACHE = 4;

    public Canvas InventoryCanvas;
    public Canvas WindowCanvas;
    public Canvas BalanceCanvas;
    public BalanceWidget Balance;
    private Navigate _toNavigate;
    private Navigate _currentNavigate;
    public Image ModalOverlay;

    private IMessageBus _bus;
    private IMusicManager _musicManager;
    private string _lastSong;

    private void Awake()
    {
        _bus = ServiceLocator.Instance.GetService<IMessageBus>();
        _musicManager = ServiceLocator.Instance.GetService<IMusicManager>();
        _bus.Subscribe<Navigate>(handleNavigation);
        _bus.Subscribe<DeInitializeApplicationMessage>(OnDeinit);
        _bus.Subscribe<PopupClosedMessage>(OnPopupClosed);
    }

    private void OnPopupClosed(PopupClosedMessage obj)
    {
        if (_currentNavigate != null) { UpdateVisibilities(_currentNavigate.Mode); }
    }

    private void LoadWindow(string name)
    {
        // A ScreenType named ShopWindow resolves to Prefabs/UI/Windows/ShopWindow.
        var path = string.Format("Prefabs/UI/Windows/{0}", name);

        var window = Resources.Load<GameObject>(path);
        if (window != null)
        {
            var instance = Instantiate(window);
            instance.name = name;
            instance.transform.SetParent(transform, false);
            instance.SetActive(false);
        }
        else
        {
            throw new Exception("Could not find prefab for window '" + name + "'");
        }

        WindowLoaded(name);
    }

    private void WindowLoaded(string windowName)
    {
        if (_toNavigate != null)
        {
            // Replays the pending request; ShowWindow now finds the new child and clears
            // _toNavigate.
            handleNavigation(_toNavigate);
        }
    }

    private void handleNavigation(Navigate navigateTarget)
    {
        // Stored first because ShowWindow and CloseWindow look windows up through _toNavigate, not
        // through their windowType argument.
        _toNavigate = navigateTarget;

        switch (navigateTarget.Action)
        {
            case NavigateAction.Show:
                ShowWindow(navigateTarget.ScreenType, navigateTarget.Mode, navigateTarget.WindowAction, navigateTarget.Animate, navigateTarget.Music);
                break;
            case NavigateAction.Close:
                CloseWindow(navigateTarget.ScreenType);
                break;
        }
    }

    private void ShowWindow(Type windowType, WindowMode mode, BaseWindowAction windowAction, bool animate, string music = null)
    {
        ModalOverlay.gameObject.SetActive(false);

        foreach (Transform windowTransform in transform)
        {
            // Once a match clears _toNavigate, every later child gets null here and is
            // deactivated, so only the first match is shown.
            var component = (_toNavigate != null) ? windowTransform.GetComponent(_toNavigate.ScreenType.ToString()) : null;

            if (component != null)
            {
                _currentNavigate = _toNavigate;
                _toNavigate = null;

                var window = windowTransform.GetComponent<BaseWindow>();
                // Animated windows start fully transparent; others are shown at full alpha at
                // once.
                windowTransform.GetComponent<CanvasGroup>().alpha = animate ? 0 : 1;
                window.Animate = animate;

                if (window is IWindowActionProvider) { (window as IWindowActionProvider).SetWindowAction(windowAction); }

                windowTransform.gameObject.SetActive(true);

                var canvas = windowTransform.gameObject.GetComponent<Canvas>();
                if (canvas != null) { canvas.overrideSorting = false; }

                System.GC.Collect();
            }
            else
            {
                windowTransform.gameObject.SetActive(false);
            }
        }
        // Still set only when no child matched. Loading the prefab recurses through
        // handleNavigation, after which this call continues with the same mode and music, so both
        // are applied twice.
        if (_toNavigate != null)
        {
            LoadWindow(_toNavigate.ScreenType.Name);
        }

        UpdateVisibilities(mode);

        // Without music, _lastSong is cleared, so closing the window restarts nothing.
        if (music != null) { _lastSong = _musicManager.SetSoundLoop(music, 0.5f); } else { _lastSong = null; }
    }

    private void UpdateVisibilities(WindowMode mode)
    {
        ModalOverlay.gameObject.SetActive((mode & WindowMode.ShowOverlay) != 0 ? true : false);

        // One step above or below the window canvas: a window order of 10 gives 11 with the flag
        // and 9 without.
        if ((mode & WindowMode.ShowInventory) != 0) { InventoryCanvas.sortingOrder = (WindowCanvas.sortingOrder + 1); }
        else { InventoryCanvas.sortingOrder = (WindowCanvas.sortingOrder - 1); }

        if ((mode & WindowMode.ShowBalance) != 0) { BalanceCanvas.sortingOrder = (WindowCanvas.sortingOrder + 1); }
        else { BalanceCanvas.sortingOrder = (WindowCanvas.sortingOrder - 1); }

        // The default balance is only switched off here; CloseWindow switches it back on.
        if ((mode & WindowMode.ShowPremium) != 0)
        {
            Balance.SetBalanceActive(Currency.Default, false);
        }
    }

    private void CloseWindow(Type windowType)
    {
        ModalOverlay.gameObject.SetActive(false);

        Balance.SetBalanceActive(Currency.Default, true);

        foreach (Transform windowTransform in transform)
        {
            // _toNavigate is the Close request stored by handleNavigation; if no child matches, it
            // stays set and no WindowClosedMessage is sent.
            var component = windowTransform.GetComponent(_toNavigate.ScreenType.ToString());
            if (component != null)
            {
                _toNavigate = null;
                _currentNavigate = null;
                windowTransform.gameObject.SetActive(false);
                _bus.Publish(new WindowClosedMessage(this, windowType));
                break;
            }
        }

        // Removes the child at sibling index 0, whichever window that is.
        if (transform.childCount >= MAX_WINDOWS_IN_CACHE)
        {
            Destroy(transform.GetChild(0).gameObject);
        }

        if (_lastSong != null)
        {
            // Plays again whatever SetSoundLoop returned when the window was shown.
            _musicManager.SetSoundLoop(_lastSong, 0.5f);
        }

        System.GC.Collect();
    }

    private void OnDeinit(DeInitializeApplicationMessage msg)
    {
        _toNavigate = null;
        _currentNavigate = null;
        foreach (Transform child in transform) { child.gameObject.SetActive(false); }
        transform.DestroyChildren();
        ModalOverlay.gameObject.SetActive(false);
    }
}
