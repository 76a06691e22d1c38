/*
 * Queues and shows popup notifications requested over the message bus. A ShowPopupMessage is
 * queued unless it matches the newest pending or active popup. When nothing is active, the
 * highest-priority queued popup whose flags pass the current show flags is built, either by
 * reusing a child of its type or by loading its prefab, and then opened. A higher-priority request
 * can push the active popup back into the queue. Loading-screen messages and
 * SetPopupManagerFlagMessage change the show flags that hold popups back. CloseCurrentPopup hides
 * the popup, publishes PopupClosedMessage, and then either shows the next popup or clears the
 * queue.
 */
using UnityEngine;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Application;
using System.Linq;

public class PopupManager : MonoBehaviour
{
  /// <summary>
  /// A queued request holding the popup component type, its data and its buttons, all set once by
  /// the constructor.
  /// </summary>
  public class Popup
  {
    public Popup(Type type, INotificationData data, IEnumerable<NotificationButton> buttons)
    {
      Type = type;
      Data = data;
      Buttons = buttons;
    }

    public Type Type
    {
      get;
      private set;
    }

    public INotificationData Data
    {
      get;
      private set;
    }

    public IEnumerable<NotificationButton> Buttons
    {
      get;
      private set;
    }

    /// <summary>
    /// Creates a new Popup that shares the same Data and Buttons objects.
    /// </summary>
    public Popup Clone()
    {
      return new Popup(Type, Data, Buttons);
    }

    /// <summary>
    /// Specifies if a popup should be prevented from falling asleep again
    /// </summary>
    public bool DontReenqueue()
    {
      // True only when every bit of DontReEnque is present in the data's flags.
      return (this.Data.PopupFlags & PopupFlag.DontReEnque) == PopupFlag.DontReEnque;
    }
  }

  #region Unity references and properties

  public Image ModalOverlay;
  public Canvas InventoryCanvas;
  public Canvas PopupCanvas;
  public Canvas BalanceCanvas;

  #endregion

  #region Fields

  IMessageBus _messageBus;
  List<Popup> _popupQueue;
  /// <summary>
  /// Null when no popup is showing. ShowNextFromQueue builds a popup only while this is null.
  /// </summary>
  Popup _activePopup;
  GameObject _activePopupGameObject;
  PopupFlag _showFlags;

  #endregion

  #region Properties

  public IEnumerable<Popup> PopupQueue
  {
    get
    {
      return _popupQueue;
    }
  }

  public Popup ActivePopup
  {
    get
    {
      return _activePopup;
    }
  }

  public INotification ActiveNotification()
  {
    if (_activePopupGameObject != null)
    {
      return _activePopupGameObject.GetInterface<INotification>();
    }
    return null;
  }

  #endregion

  #region Methods

  void Awake()
  {
    _showFlags = PopupFlag.Default;

    var serviceLocator = ServiceLocator.Instance;
    _messageBus = serviceLocator.GetService<IMessageBus>();
    _messageBus.Subscribe<ShowPopupMessage>(ShowPopup);
    _messageBus.Subscribe<ShowLoadingScreenMessage>(OnShowLoadingScreen);
    _messageBus.Subscribe<LoadingScreenHiddenMessage>(OnLoadingScreenHidden);

    _messageBus.Subscribe<SetPopupManagerFlagMessage>(OnSetPopupManagerFlag);
    _messageBus.Subscribe<DeInitializeApplicationMessage>(OnDeinit);
    _popupQueue = new List<Popup>();
  }

  private void OnDeinit(DeInitializeApplicationMessage msg)
  {
    // An active ErrorNotification survives application de-initialisation, while any other active
    // popup is hidden and all children are destroyed. The queue is cleared in both cases.
    if (_activePopup != null && _activePopup.Type != typeof(ErrorNotification))
    {
      _activePopup = null;
      _activePopupGameObject = null;
      foreach (Transform child in transform)
      {
        child.gameObject.SetActive(false);
      }
      transform.DestroyChildren();
      ModalOverlay.gameObject.SetActive(false);
    }
    _popupQueue.Clear();
  }

  private void OnShowLoadingScreen(ShowLoadingScreenMessage msg)
  {
    _showFlags |= PopupFlag.LoadingScreen;
  }

  private void OnLoadingScreenHidden(LoadingScreenHiddenMessage msg)
  {
    // Clearing the LoadingScreen bit can let queued popups through, so the queue is checked right
    // away.
    _showFlags &= ~PopupFlag.LoadingScreen;
    ShowNextFromQueue();
  }

  private GameObject LoadPopup(string name)
  {
    // For example, the type StandardNotification loads
    // "Prefabs/UI/Notifications/StandardNotification".
    var path = string.Format("Prefabs/UI/Notifications/{0}", name);
    var prefab = Resources.Load<GameObject>(path);

    if (prefab != null)
    {
      var inst = Instantiate<GameObject>(prefab);
      inst.name = name;
      inst.transform.SetParent(this.transform, false);
      // The instance is left inactive until the notification's Open activates it.
      inst.SetActive(false);
      return inst;
    }
    else
    {
      throw new Exception("No prefab found for notification " + name);
    }
  }

  /// <summary>
  /// The overlay is hidden in every case; the next popup's InitializePopup shows it again if its
  /// window mode asks for it. When clearQueue is true, all pending popups are dropped instead of
  /// the next one being shown.
  /// </summary>
  public void CloseCurrentPopup(bool clearQueue = false)
  {
    if (_activePopupGameObject != null)
    {
      _activePopupGameObject.SetActive(false);
      // PopupClosedMessage is published only when there was a popup object to hide.
      _messageBus.Publish(new PopupClosedMessage(this, _activePopup.Type));
    }
    _activePopup = null;
    _activePopupGameObject = null;
    HideOverlay();
    if (clearQueue)
    {
      _popupQueue.Clear();
    }
    else
    {
      ShowNextFromQueue();
    }
  }

  public bool HasNext()
  {
    return _popupQueue.Count > 0;
  }

  private void ShowPopup(ShowPopupMessage message)
  {

    // Requests matching the top popup are dropped. Every other request is queued first, even when
    // it is then shown straight away.
    if (!CheckIfPopupIsOpen(message))
    {
      this._popupQueue.Add(new Popup(message.PopupType, message.Data, message.Buttons));
      if (_activePopup == null)
      {
        //no popup is queue, just show it
        ShowNextFromQueue();
      }
      else
      {
        // A higher priority request pushes the active popup back into the queue and replaces it,
        // unless the active popup carries DontReEnque or is already closing.
        if (_activePopup != null && _activePopup.Data.Priority < message.Data.Priority && !_activePopup.DontReenqueue() && _activePopupGameObject.GetComponent<Animator>().GetBool("IsOpen"))
        {
          //there is already a popup visible, with smaller priority
          //add the current one again into the queue to show it later and open the new one
          _popupQueue.Add(_activePopup.Clone());
          // With clearQueue false, this re-runs ShowNextFromQueue. That picks the highest-priority
          // queued popup the flags allow, which is the new request when its flags pass, since it
          // outranks the re-queued clone.
          CloseCurrentPopup();
        }
      }
    }
  }

  /// <summary>
  /// The top popup is the most recently queued one when the queue is not empty, and otherwise the
  /// active one. For example, with a StandardNotification active and an empty queue, a second
  /// StandardNotification request with equal Title, Content and Priority counts as open; if its
  /// Priority differs, it is queued.
  /// </summary>
  private bool CheckIfPopupIsOpen(ShowPopupMessage message)
  {
    INotificationData topData = null;
    Type topTypeOnQueue = null;
    if (_activePopup != null)
    {
      topTypeOnQueue = _activePopup.Type;
    }

    if (topTypeOnQueue == null || _popupQueue.Count > 0)
    {
      var lastPopup = _popupQueue.LastOrDefault();
      if (lastPopup != null)
      {
        topTypeOnQueue = lastPopup.Type;
        topData = lastPopup.Data;
      }
    }
    else
    {
      topData = _activePopup.Data;
    }
    return topTypeOnQueue != null && topTypeOnQueue == message.PopupType &&
    topData.Title == message.Data.Title &&
    topData.Content == message.Data.Content &&
    topData.Priority == message.Data.Priority;
  }

  /// <summary>
  /// Shows the next popup message from queue
  /// </summary>
  private void ShowNextFromQueue() 
  {
    if (_activePopup == null && this._popupQueue.Count > 0)
    {
      // OrderByDescending is a stable sort, so popups of equal priority come out in the order they
      // were queued.
      var sortedPopups = _popupQueue.OrderByDescending(x => x.Data.Priority);
      Popup p = null;
      // Popups blocked by the show flags are skipped, so a lower-priority popup can open before a
      // blocked higher one. If none qualifies, nothing opens and the queue is left unchanged.
      p = sortedPopups.FirstOrDefault(x => this.MayShowPopup(x.Data.PopupFlags));
      if (p != null)
      {
        BuildFrontendPopup(p.Type, p.Buttons, p.Data);
        _popupQueue.Remove(p);
        _activePopup = p;
      }
    }
  }

  private void OnSetPopupManagerFlag(SetPopupManagerFlagMessage msg)
  {
    if (msg.EnableFlag)
    {
      _showFlags |= msg.Flag;
    }
    else
    {
      // Disabling removes only the message's bits and leaves the other flags set. Either change
      // triggers a queue check.
      _showFlags = _showFlags & (~msg.Flag);
    }

    ShowNextFromQueue();
  }

  /// <summary>
  /// Checks if a popup may be shown currently
  /// </summary>
  private bool MayShowPopup(PopupFlag flags)
  {
    // With no flags set, every popup may show. Otherwise the popup's flags must share at least one
    // bit with the show flags; for example, with only LoadingScreen set, a popup whose flags lack
    // that bit stays queued until the bit is cleared.
    return _showFlags == 0 || ((_showFlags & flags) != 0);
  }

  public void BuildFrontendPopup(Type type, IEnumerable<NotificationButton> buttons, INotificationData data)
  {
    bool active = false;
    // Only direct children are searched, and only the component on each child's own object; the
    // first match is reused.
    foreach (Transform child in transform)
    {
      var comp = child.GetComponent(type);
      if (comp != null)
      {
        InitializePopup(comp, type, buttons, data, true);
        active = true;
        break;
      }
    }
    if (!active)
    {
      // The prefab is found by the type's short name, so the prefab under Resources has to carry
      // the component class's name.
      var gameObject = LoadPopup(type.Name);
      InitializePopup(gameObject.GetComponent(type), type, buttons, data);
    }
  }

  private void InitializePopup(Component notificationComponent, Type type, IEnumerable<NotificationButton> buttons, INotificationData data, bool reinitalize = false)
  {
    this._activePopupGameObject = notificationComponent.gameObject;
    var popupInterface = notificationComponent as INotification;
    popupInterface.Manager = this;
    popupInterface.SetData(data);
    if (reinitalize)
    {
      // For a reused instance, this drops the previous popup's button objects before AddButtons
      // adds the new ones. Open runs last.
      popupInterface.CleanUpButtons();
    }
    popupInterface.AddButtons(buttons);
    popupInterface.Open();
    var mode = data.WindowMode;
    // ShowOverlay and DisableInput both activate ModalOverlay, at alpha 0.6 and 0 respectively.
    // When both flags are set, DisableInput runs second and leaves the overlay active but
    // invisible.
    if ((mode & WindowMode.ShowOverlay) != 0)
    {
      ShowOverlay();
    }
    if ((mode & WindowMode.DisableInput) != 0)
    {
      DisableInput();
    }
    if ((mode & WindowMode.ShowInventory) != 0)
    {
      // For example, with PopupCanvas at sorting order 10, ShowInventory puts the inventory canvas
      // at 11, above the popup, and otherwise at 9. The balance canvas follows the same rule with
      // ShowBalance.
      InventoryCanvas.sortingOrder = PopupCanvas.sortingOrder + 1;
    }
    else
    {
      InventoryCanvas.sortingOrder = PopupCanvas.sortingOrder - 1;
    }
    if ((mode & WindowMode.ShowBalance) != 0)
    {
      BalanceCanvas.sortingOrder = PopupCanvas.sortingOrder + 1;
    }
    else
    {
      BalanceCanvas.sortingOrder = PopupCanvas.sortingOrder - 1;
    }
    GC.Collect();
  }

  private Dictionary<string, object> BuildDictionaryFromParams(params object[] data)
  {
    Dictionary<string, object> result = new Dictionary<string, object>();
    // Arguments alternate key and value, so ("a", 1, "b", 2) gives {a: 1, b: 2}. An odd count
    // reads past the end and throws IndexOutOfRangeException, and a repeated key makes Add throw
    // ArgumentException.
    for (int i = 0; i < data.Length; i += 2)
    {
      result.Add(data[i].ToString(), data[i + 1]);
    }

    return result;
  }

  private void ShowOverlay()
  {
    // When there is no active popup, the overlay is hidden instead.
    if (_activePopupGameObject != null)
    {
      Color col = ModalOverlay.color;
      col.a = 0.6f;
      ModalOverlay.color = col;
      ModalOverlay.gameObject.SetActive(true);
    }
    else
    {
      HideOverlay();
    }
  }

  private void DisableInput()
  {
    if (_activePopupGameObject != null)
    {
      Color col = ModalOverlay.color;
      col.a = 0f;
      ModalOverlay.color = col;
      ModalOverlay.gameObject.SetActive(true);
    }
    else
    {
      HideOverlay();
    }
  }

  private void HideOverlay()
  {
    ModalOverlay.gameObject.SetActive(false);
  }

  #endregion
}
