/*
 * Trigger condition whose progress counts the extensions unlocked in the main instance's park that
 * are not marked InitiallyUnlocked, so starting areas don't count. Progress is recomputed on each
 * ParkExtendedMessage.
 */
using System;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
  public class ExtensionsUnlockedCondition : VOCondition
  {
    protected override int CalcProgress()
    {
      var unlockedExtensions = ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.UnlockedExtensions;
      var progress = 0;
      foreach (var extensionId in unlockedExtensions)
      {
        // Each unlocked id is looked up through GetExtension before its InitiallyUnlocked flag is
        // read.
        if (!ServiceLocator.Instance.GetService<IExtensionManager>().GetExtension(extensionId).InitiallyUnlocked)
        {
          progress++;
        }
      }

      return progress;
    }

    protected override void Init()
    {
      Subscribe(_bus.Subscribe<ParkExtendedMessage>(OnParkExtended));
    }

    private void OnParkExtended(ParkExtendedMessage obj)
    {
      RefreshProgress();
    }
  }
}
