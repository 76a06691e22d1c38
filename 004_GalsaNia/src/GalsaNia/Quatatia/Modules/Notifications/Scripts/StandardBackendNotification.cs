/*
 * Fills a backend notification's labels from its data: title, content, an optional subtitle, and
 * an optional icon with an optional overlay. It also takes its close callback from the data.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
  public class StandardBackendNotification : BackendNotification<BackendNotificationData>
  {
    public Text TextLabel, TitleLabel, SubTitle;

    public Image Icon, IconBackground, IconOverlay;
    public StandardBackendNotification() : base()
    {
    }

    protected override void ProcessData(BackendNotificationData data)
    {
      base.ProcessData(data);
      // Assigns to the typed _data field declared in BackendNotification, which base.ProcessData
      // has just set to the same object.
      this._data = data;

      this._onClose = this._data.OnClose;
      this.TitleLabel.text = this._data.Title;
      this.TextLabel.text = this._data.Content;

      if (SubTitle != null && !string.IsNullOrEmpty(_data.SubTitle))
      {
        SubTitle.text = this._data.SubTitle;
        SubTitle.gameObject.SetActive(true);
      }
      else if (SubTitle != null)
      {
        SubTitle.gameObject.SetActive(false);
      }

      // The icon state is reset first (icon and overlay hidden, background shown), so an instance
      // that is shown again does not keep the previous popup's icon.
      if (Icon != null)
      {
        Icon.gameObject.SetActive(false);
      }
      if (IconBackground != null)
      {
        IconBackground.gameObject.SetActive(true);
      }
      if (IconOverlay != null)
      {
        IconOverlay.gameObject.SetActive(false);
      }

      if (Icon != null && !string.IsNullOrEmpty(data.Icon))
      {
        Icon.gameObject.SetActive(true);
        Icon.sprite = IconUtils.GetIcon(data.Icon);
        // The overlay is considered only when an icon is shown. For example, data with an
        // IconOverlay but an empty Icon leaves both hidden.
        if (IconOverlay != null && !string.IsNullOrEmpty(this._data.IconOverlay))
        {
          IconOverlay.gameObject.SetActive(true);
          IconOverlay.sprite = IconUtils.GetIcon(data.IconOverlay);
        }
      }
    }
  }
}
