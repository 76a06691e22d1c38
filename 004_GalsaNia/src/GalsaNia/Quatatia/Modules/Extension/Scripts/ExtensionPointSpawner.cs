/*
 * Creates one ExtensionPoint for each extension the player does not own and keeps that set in step
 * with the park. Points are spawned when a park arrives in the main instance or after a switch to
 * a non-daily instance. They are cleared on a switch and on application de-initialisation, removed
 * when their extension is bought, and told of changes to the manager's Enabled flag.
 */
using System.Collections.Generic;

using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Extension.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Extension.Scripts
{
  public class ExtensionPointSpawner : MonoBehaviour
  {
    public GameObject ExtensionPointPrefab;

    private IExtensionManager _extensionManager;
    /// <summary>
    /// Points currently in the scene; SpawnPoints adds to the list, while ClearExtensions and
    /// OnParkExtended remove from it.
    /// </summary>
    private List<ExtensionPoint> _extensionPoints;

    private void Awake()
    {
      var messageBus = ServiceLocator.Instance.GetService<Core.Messages.IMessageBus>();

      messageBus.Subscribe<ParkMessage>(OnParkReceived);
      messageBus.Subscribe<ParkExtendedMessage>(OnParkExtended);
      messageBus.Subscribe<DeInitializeApplicationMessage>(OnDeInit);
      messageBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);
      messageBus.Subscribe<ParkExtensionsEnabledChangedMessage>(OnExtensionsEnabledChanged);

      _extensionManager = ServiceLocator.Instance.GetService<IExtensionManager>();

      _extensionPoints = new List<ExtensionPoint>();
    }

    private void OnExtensionsEnabledChanged(ParkExtensionsEnabledChangedMessage obj)
    {
      for (int i = 0; i < _extensionPoints.Count; i++)
      {
        _extensionPoints[i].EnabledChanged(obj.Enabled);
      }
    }

    private void OnParkSwitched(ParkSwitchedMessage obj)
    {
      // Clearing first keeps the previous park's points from staying behind; daily instances get
      // no points.
      ClearExtensions();
      if (!obj.New.IsDaily)
      {
        SpawnPoints();
      }
    }

    private void OnDeInit(DeInitializeApplicationMessage msg)
    {
      ClearExtensions();
    }

    private void ClearExtensions()
    {
      foreach (var eP in _extensionPoints)
      {
        // Unity destroys these objects at the end of the frame, but the list is emptied right
        // away.
        Destroy(eP.gameObject);
      }

      _extensionPoints.Clear();
    }

    private void OnParkReceived(ParkMessage msg)
    {
      if (ServiceLocator.Instance.GetService<IInstanceManager>().IsMain)
      {
        SpawnPoints();
      }
    }

    private void SpawnPoints()
    {
      foreach (var e in _extensionManager.GetExtensions())
      {
        // Points are created even for extensions whose prerequisites are missing;
        // UpdateLockedState then deactivates them.
        if (!_extensionManager.HasUserExtension(e.id))
        {
          var point = Instantiate(ExtensionPointPrefab);
          point.transform.SetParent(transform, false);
          // Inverse of ExtensionConfig's mapping: cell (CellX, CellY, CellZ) is placed at world
          // (CellX, CellZ, -CellY).
          point.transform.position = new Vector3(e.CellX, e.CellZ, -e.CellY);
          var extensionPoint = point.GetComponent<ExtensionPoint>();
          extensionPoint.Extension = e;
          extensionPoint.UpdateLockedState();
          _extensionPoints.Add(extensionPoint);
        }
      }
    }

    /// <summary>
    /// Removes and destroys the bought extension's point. Every other point rechecks its locked
    /// state, since the purchase may fulfil its prerequisites.
    /// </summary>
    private void OnParkExtended(ParkExtendedMessage msg)
    {
      ExtensionPoint extendedPoint = null;
      foreach (var extensionPoint in _extensionPoints)
      {
        if (extensionPoint.Extension.id == msg.ExtensionId)
        {
          extendedPoint = extensionPoint;
        }
        else
        {
          extensionPoint.UpdateLockedState();
        }
      }

      if (extendedPoint != null)
      {
        _extensionPoints.Remove(extendedPoint);
        Destroy(extendedPoint.gameObject);
      }
    }
  }
}
