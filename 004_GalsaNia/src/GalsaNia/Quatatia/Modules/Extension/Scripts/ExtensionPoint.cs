/*
 * Scene marker for one extension the player does not own yet, through which the player can buy it.
 * Clicks, pin clicks and sunstone drops all go through ExtendPark. It publishes a
 * MoveAndDoSomethingMessage whose callback asks the extension manager to buy the extension.
 * Entering the player trigger shows a pin when MayUnlock allows, and each simulation update shows
 * or hides the sunstone bulletin according to balance and MayUnlock. The object registers with the
 * ParkSimulator in Init; OnDestroy deregisters it and hides its pin and bulletin.
 */
using System.Linq;

using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Collision;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Pins.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaNia.Quatatia.Modules.Extension.Scripts
{
  public class ExtensionPoint : PinProvider, IClickableSceneObject, ISceneDropHandler, IBulletinProvider, IPlayerTriggerHandler, ISimulationListener
  {
    public ParticleSystem Particles;

    protected readonly PinConfig _extensionConfig = new PinConfig("extendPark", PinBaseType.Info, float.PositiveInfinity)
    {
      IconName = "icon_sunstone"
    };

    /// <summary>
    /// True while the player is inside the trigger; EnabledChanged reads it to show the pin again
    /// once the feature is re-enabled.
    /// </summary>
    private bool _playerCollision;
    private IPaymentManager _paymentManager;

    /// <summary>
    /// The template this point stands for. The spawner sets it before calling UpdateLockedState,
    /// and most methods dereference it without a null check.
    /// </summary>
    public IParkExtension Extension { get; set; }

    private void OnDestroy()
    {
      HidePin(_extensionConfig);
      _messageBus.Publish(new HideBulletinMessage(this, BulletinType.SunstoneUsePossible, this, false));

      ServiceLocator.Instance.GetService<ParkSimulator>().DeregisterSimulationListener(this);
    }

    public GameObject BulletinTarget
    {
      get { return gameObject; }
    }

    protected override void Init()
    {
      base.Init();
      ServiceLocator.Instance.GetService<ParkSimulator>().RegisterSimulationListener(this);
    }

    /// <summary>
    /// The spawner calls this on every point when the manager's Enabled flag changes.
    /// </summary>
    public void EnabledChanged(bool enabled)
    {
      if (!enabled)
      {
        _messageBus.Publish(new HideBulletinMessage(this, BulletinType.SunstoneUsePossible, this, false));
      }

      if (enabled && _playerCollision)
      {
        OnPlayerEnterTrigger();
      }
    }

    public void UpdateLockedState()
    {
      // The point is active only while MayUnlock holds, so points with missing prerequisites, or
      // shown while the feature is disabled, are hidden.
      gameObject.SetActive(MayUnlock());
    }

    /// <summary>
    /// Same prerequisite rule as the manager's check, plus a check of Enabled: false when the
    /// feature is disabled or any prerequisite id is not owned, true when there are no
    /// prerequisites.
    /// </summary>
    private bool MayUnlock()
    {
      if (!ServiceLocator.Instance.GetService<IExtensionManager>().Enabled)
      {
        return false;
      }

      var fulfilled = true;
      foreach (var prevExtension in Extension.PrevExtensions)
      {
        if (!ServiceLocator.Instance.GetService<IExtensionManager>().HasUserExtension(prevExtension))
        {
          fulfilled = false;
          break;
        }
      }

      return fulfilled;
    }

    public void OnClicked(Vector3 point, Vector3 normal)
    {
      ExtendPark();
    }

    /// <summary>
    /// Accepts only a drag from an inventory slot holding product_sunstone and returns true after
    /// starting the purchase; every other drag returns false.
    /// </summary>
    public bool OnDrop(PointerEventData pointerData)
    {
      if (DragDropManager.ItemBeingDragged.DragSource is IInventorySlot)
      {
        var item = DragDropManager.ItemBeingDragged.DragSource as IInventorySlot;
        if (item.Item != null)
        {
          if (item.Item.ProductId == "product_sunstone")
          {
            ExtendPark();
            return true;
          }
        }
      }

      return false;
    }

    public void ExtendPark()
    {
      // The player walks to the extension's cell first, and CallExtendPark runs as the callback of
      // the move message.
      var cell = Cell.GetCell(Extension.CellX, Extension.CellY, Extension.CellZ * 2);
      var message = new MoveAndDoSomethingMessage(cell, CallExtendPark, null, transform.position, this);

      ServiceLocator.Instance.GetService<IMessageBus>().Publish(message);
    }

    /// <summary>
    /// The manager's ExtendPark still checks the dialogue state, Enabled and prerequisites, and
    /// asks for confirmation.
    /// </summary>
    private void CallExtendPark()
    {
      ServiceLocator.Instance.GetService<IExtensionManager>().ExtendPark(Extension);
    }

    public void OnPlayerEnterTrigger()
    {
      if (MayUnlock())
      {
        ShowPin(_extensionConfig);
      }

      // Set even when no pin was shown, so that a later EnabledChanged(true) can try again.
      _playerCollision = true;
    }

    public void OnPlayerExitTrigger()
    {
      HidePin(_extensionConfig);
      _playerCollision = false;
    }

    public override void PinClicked(PinConfig config)
    {
      ExtendPark();
    }

    public override float GetOffsetX()
    {
      return 0;
    }

    public override float GetOffsetY()
    {
      return 170f;
    }
    public void OnDragOut(PointerEventData _draggedEventData)
    {

    }

    /// <summary>
    /// Only sunstone drags from inventory slots affect the particles. The second system is the
    /// first ParticleSystem other than Particles that GetComponentsInChildren finds, and that
    /// search includes this object itself.
    /// </summary>
    public void OnDragOver(PointerEventData _draggedEventData)
    {
      if (DragDropManager.ItemBeingDragged.DragSource is IInventorySlot)
      {
        var item = DragDropManager.ItemBeingDragged.DragSource as IInventorySlot;
        if (item.Item != null)
        {
          if (item.Item.ProductId == "product_sunstone")
          {
            DestroyParticlesDragedOver(Particles, _draggedEventData.position);
            var secondParticle = GetComponentsInChildren<ParticleSystem>().Where(p => p != Particles).FirstOrDefault();
            if (secondParticle != null)
            {
              DestroyParticlesDragedOver(secondParticle, _draggedEventData.position);
            }
          }
        }
      }
    }

    /// <summary>
    /// Converts the drag's screen position into a world point at the camera's distance from the
    /// particle system. Each particle within 1 unit of that point and with a lifetime above 0.5 is
    /// recoloured and set to lifetime 0.4, so it expires soon. Because particles already at 0.5 or
    /// below are skipped, repeated drag-over calls don't keep resetting them.
    /// </summary>
    public void DestroyParticlesDragedOver(ParticleSystem Particles, Vector3 dragPosition)
    {
      var particles = new ParticleSystem.Particle[Particles.particleCount];
      Particles.GetParticles(particles);
      float distance = Vector3.Distance(Particles.transform.position, Camera.main.transform.position);

      var worldPos = Camera.main.ScreenToWorldPoint(new Vector3(dragPosition.x, dragPosition.y, distance));
      for (var i = 0; i < particles.Length; i++)
      {
        // Particle positions are treated as local to this object's transform before the distance
        // is measured.
        var particleWorldPosition = transform.TransformPoint(particles[i].position);
        var distanceToDrop = Vector3.Distance(particleWorldPosition, worldPos);

        if (distanceToDrop < 1f && particles[i].lifetime > 0.5f)
        {
          particles[i].startColor = new Color32(255, 206, 0, 150);
          particles[i].lifetime = .4f;
        }
      }
      // GetParticles filled a copy, so the changes take effect only once the array is written back
      // here.
      Particles.SetParticles(particles, particles.Length);
    }
    #region PoweredByStone

    public void AdvanceSimulation(ParkState state)
    {
    }

    /// <summary>
    /// Runs on each simulation update, fetching the payment manager on first use. The bulletin is
    /// shown when HasSufficientBalance reports PaymentFailure.None for the extension's price and
    /// MayUnlock holds. Otherwise the hide message is published on every update.
    /// </summary>
    public void UpdateSimulation()
    {
      if (_paymentManager == null)
      {
        _paymentManager = ServiceLocator.Instance.GetService<IPaymentManager>();
      }

      var result = _paymentManager.HasSufficientBalance(Extension.Price, 1);

      if (result == PaymentFailure.None && MayUnlock())
      {
        _messageBus.Publish(new ShowBulletinMessage(this, BulletinType.SunstoneUsePossible, this, 1));
      }
      else
      {
        _messageBus.Publish(new HideBulletinMessage(this, BulletinType.SunstoneUsePossible, this, false));
      }
    }

    #endregion
  }
}
