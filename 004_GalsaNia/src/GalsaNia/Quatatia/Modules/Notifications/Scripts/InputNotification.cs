using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
  /// <summary>
  /// Adds an InputField to the dialog's own GameObject at Init, so the prefab needs no input field
  /// of its own.
  /// </summary>
  public class InputNotification : StandardNotification
  {
    // Properties
    public InputField Input;

    public InputNotification() : base()
    {
    }

    protected override void Init()
    {
      base.Init();
      Input = gameObject.AddComponent<InputField>();
    }
  }

}
