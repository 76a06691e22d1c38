/*
 * Standard notification that, during Init, adds an InputField to its own object. It also builds a
 * child Text object for the typed text, borrowing the font of the first child Text it finds so
 * that the entry matches the popup's style.
 */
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
      Text existingText = GetComponentInChildren<Text>();
      Input = gameObject.AddComponent<InputField>();
      GameObject textObject = new GameObject("Text", typeof(RectTransform));
      textObject.transform.SetParent(transform, false);
      Text inputText = textObject.AddComponent<Text>();
      // Rich text is off, so typed markup is shown literally.
      inputText.supportRichText = false;
      if (existingText != null)
      {
        inputText.font = existingText.font;
      }
      Input.textComponent = inputText;
    }
  }

}
