/*
 * Base behaviour for popup notifications shown by PopupManager. The manager assigns Manager and
 * calls SetData, which casts the data to T and hands it to the subclass's ProcessData. It then
 * adds buttons and calls Open, which activates the object and sets the Animator's IsOpen flag.
 * Close runs the _onClose callback, deregisters the buttons, and then either clears IsOpen so the
 * animation can play out or, with no animator, cleans up and closes at once. OnClosed and the
 * CloseCurrentPopupMessage handler destroy the buttons, drop the data and ask the manager to
 * close. After LateInit the player may not be attacked, and DeInit lifts that again.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// used as an base for all notifications (e. g. "earned money" dialog)
[RequireComponent(typeof(Animator))]
public abstract class AbstractNotification<T> : ViewModelBehavior, INotification
  where T : INotificationData
{
  // Properties
  public LayoutGroup ButtonGroup;
  public GameObject ButtonPrefab, GreenButtonPrefab;

  // Fields
  protected NotificationDelegate _onClose;
  protected List<NotificationButton> _buttons = new List<NotificationButton>();
  protected INotificationData _data;

  /// <summary>
  /// Set in OnAwake. IsOpen reads and writes this animator's IsOpen bool parameter, so IsOpen
  /// cannot be used before OnAwake has run.
  /// </summary>
  private Animator _animator;

  public int NotificationId
  {
    get;
    set;
  }

  public MongoId Id
  {
    get;
    set;
  }

  protected bool IsOpen
  {
    get
    {
      return _animator.GetBool("IsOpen");
    }
    set
    {
      _animator.SetBool("IsOpen", value);
    }
  }

  public void SpeedUpAnimations()
  {
    if (_animator)
    {
      _animator.SetTime(10);
    }
  }

  public PopupManager Manager
  {
    get;
    set;
  }

  public override void OnAwake()
  {
    base.OnAwake();
    _bus.Subscribe<CloseCurrentPopupMessage>(OnCloseMessage);
    _animator = GetComponent<Animator>();
  }

  protected override void LateInit()
  {
    base.LateInit();
    if (PlayerModule.Instance != null)
    {
      PlayerModule.Instance.SetMayBeAttacked(false, MayNotBeAttackedReason.OpenNotification);
    }
    _bus.Publish(new PopupOpenedMessage(this, GetType()));
  }

  protected override void DeInit()
  {
    base.DeInit();
    if (PlayerModule.Instance != null)
    {
      PlayerModule.Instance.SetMayBeAttacked(true, MayNotBeAttackedReason.OpenNotification);
    }
  }

  public void AddButtons(IEnumerable<NotificationButton> buttons)
  {
    if (buttons != null)
    {
      foreach (var button in buttons)
      {
        AddButton(button);
      }
    }
  }

  public virtual void OnClosed()
  {
    // clean up buttons
    foreach (var button in _buttons)
    {
      button.Deregister();
    }
    _buttons = new List<NotificationButton>();
    if (ButtonGroup != null)
    {
      ButtonGroup.transform.DestroyChildren();
    }

    _data = null;
    Manager.CloseCurrentPopup();

    _bus.Publish(new RevalidateEntityCollisionMessage(this));
  }

  public virtual void Open()
  {
    if (_animator)
    {
      _animator.SetTime(1);
    }
    // Requires a CanvasGroup on this object. Alpha is set to 0 before activation and is not raised
    // anywhere in this class.
    GetComponent<CanvasGroup>().alpha = 0;
    gameObject.SetActive(true);
    IsOpen = true;
  }

  public virtual void Close()
  {
    if (_onClose != null)
    {
      // The callback runs before the buttons are deregistered, while the data is still set.
      _onClose(this);
    }
    InternalClose();
  }

  protected void InternalClose()
  {
    // clean up buttons
    foreach (var button in _buttons)
    {
      button.Deregister();
    }

    // With an animator, only IsOpen is cleared here, and the buttons and popup stay until OnClosed
    // or a close message tears them down. Without an animator, CleanUp closes at once.
    if (_animator)
    {
      IsOpen = false;
    }
    else
    {
      CleanUp();
    }
  }

  public void CleanUp()
  {
    CleanUpButtons();
    Manager.CloseCurrentPopup();
  }

  public void CleanUpButtons()
  {
    _buttons = new List<NotificationButton>();

    if (ButtonGroup != null)
    {
      ButtonGroup.transform.DestroyChildren();
    }
  }

  public void SetData(INotificationData data)
  {
    _data = data;
    // Throws InvalidCastException when data is not a T, and by then _data has already been
    // assigned.
    ProcessData((T)data);
  }

  public INotificationData GetData()
  {
    return _data;
  }

  /// <summary>
  /// The current data as this notification's own data type; null once the popup has closed.
  /// </summary>
  protected T Data
  {
    get
    {
      return (T)_data;
    }
  }

  /// <summary>
  /// This handler does not check which popup is active. It tears down this instance and passes
  /// ClearQueue on to the manager.
  /// </summary>
  private void OnCloseMessage(CloseCurrentPopupMessage msg)
  {
    // clean up buttons
    foreach (var button in _buttons)
    {
      button.Deregister();
    }
    _buttons = new List<NotificationButton>();
    if (ButtonGroup != null)
    {
      ButtonGroup.transform.DestroyChildren();
    }

    _data = null;
    Manager.CloseCurrentPopup(msg.ClearQueue);
  }

  /// <summary>
  /// Green buttons use GreenButtonPrefab and every other type uses ButtonPrefab. Register and the
  /// Notification link happen only when the instance has a Button component, but the info is added
  /// to _buttons either way.
  /// </summary>
  private void AddButton(NotificationButton buttonInfo)
  {
    GameObject button;
    if (buttonInfo.Type == NotificationButtonType.Green)
    {
      button = Instantiate(GreenButtonPrefab);
    }
    else
    {
      button = Instantiate(ButtonPrefab);
    }

    var uiButton = button.GetComponent<Button>();
    if (uiButton)
    {
      buttonInfo.Register(uiButton);
      buttonInfo.Notification = this;
    }
    _buttons.Add(buttonInfo);

    button.transform.SetParent(ButtonGroup.transform, false);
    // Each added button takes the selection, so after AddButtons the last one is selected.
    EventSystem.current.SetSelectedGameObject(button);
  }

  abstract protected void ProcessData(T data);

  protected void HideButtons()
  {
    foreach (var button in _buttons)
    {
      button.Hide();
    }
  }

  protected void ShowButtons()
  {
    foreach (var button in _buttons)
    {
      button.Show();
    }
  }
}
