/*
 * Trigger action that copies its serialized enable value into the extension manager's Enabled
 * flag, which publishes ParkExtensionsEnabledChangedMessage to the spawned extension points.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Extension;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
  [Serializable]
  public class ToggleParkExtensionInteraction : VOAction
  {
    public override void Execute(Dictionary<GlobalActionParam, object> globalActionParams)
    {
      ServiceLocator.Instance.GetService<IExtensionManager>().Enabled = enable;
    }

    public bool enable { get; set; }
  }
}
