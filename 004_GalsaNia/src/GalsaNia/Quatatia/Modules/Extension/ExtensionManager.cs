/*
 * Keeps the list of park extension templates, tracks which grid cells of the park are unlocked and
 * sells extensions to the player. The template request from GetRequest fills the extension list,
 * and InitializeSelf subscribes to ParkExtendedMessage and turns the feature on. SetPark must run
 * before IsPositionUnlocked is used, because it allocates the 512 by 512 cell map and fills it
 * from the park's unlocked ids. A purchase starts in ExtendPark, which asks for confirmation in a
 * popup and then hands a BuyExtensionRequest to the payment manager. Each ParkExtendedMessage
 * marks the new disc in the map and clears the shadow state of entities on unlocked cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Extension.Commands;
using GalsaNia.Quatatia.Modules.Extension.Messages;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Extension
{
  public class ExtensionManager : InitializableService, IExtensionManager, ITemplateRequester
  {
    /// <summary>
    /// Extension templates; OnGetExtensionResult replaces the whole list, and InitializeSelf
    /// creates an empty one only while it is still null.
    /// </summary>
    private List<VOParkExtension> _extensions;
    private readonly IProductManager _productManager;
    private IParkManager _parkManager;
    private readonly IDialogueManager _dialogueManager;
    private readonly IPaymentManager _paymentManager;
    /// <summary>
    /// Unlock map indexed [x, y] by cell coordinates, where 1 marks an unlocked cell and 0 a locked
    /// one; it stays null until SetPark runs.
    /// </summary>
    private byte[,] _map;
    private readonly IInstanceManager _instanceManager;
    public override int PriorityNum { get { return 3; } }
    protected override IEnumerable<IInitializable> Dependencies { get { return new[] { _productManager }; } }
    private bool _enabled;

    public ExtensionManager(IMessageBus bus, IProductManager productManager, IPaymentManager paymentManager, IDialogueManager dialogueManager, IInstanceManager instanceManager) : base(bus)
    {
      _productManager = productManager;
      // Taken from the current instance at construction; SetPark fetches the current instance's
      // park manager again whenever a park is set.
      _parkManager = ServiceLocator.Instance.GetService<IInstanceManager>().Current.ParkManager;
      _dialogueManager = dialogueManager;
      _paymentManager = paymentManager;
      _instanceManager = instanceManager;
    }

    /// <summary>
    /// The setter publishes ParkExtensionsEnabledChangedMessage on every assignment, even when the
    /// value does not change; ExtendPark does nothing while it is false.
    /// </summary>
    public bool Enabled
    {
      get { return _enabled; }
      set
      {
        _enabled = value;
        _bus.Publish(new ParkExtensionsEnabledChangedMessage(this, _enabled));
      }
    }

    protected override void InitializeSelf()
    {
      // Keeps a template list that OnGetExtensionResult may already have delivered instead of
      // overwriting it.
      if (_extensions == null)
      {
        _extensions = new List<VOParkExtension>();
      }

      AddSubscribtionForCleanup(_bus.Subscribe<ParkExtendedMessage>(OnParkExtended));

      // Set through the property rather than the field so that listeners receive the enabled
      // message.
      Enabled = true;
      IsInitializedSelf = true;
    }

    protected override void DeInitializeSelf()
    {
    }

    public void SetPark(IPark park)
    {
      _parkManager = _instanceManager.Current.ParkManager;

      // A fresh map drops every unlock of the previous park; the loop clears each cell before the
      // park's own extensions are replayed.
      _map = new byte[512, 512];
      for (int x = 0; x < 512; x++)
      {
        for (int y = 0; y < 512; y++)
        {
          _map[x, y] = 0;
        }
      }

      foreach (var extensionId in park.UnlockedExtensions)
      {
        UnlockArea(extensionId);
      }
    }

    /// <summary>
    /// Unlocks each cell of the square from CellX - Range to CellX + Range - 1 (likewise for y)
    /// whose squared distance to the centre is at most Range squared. Example: centre (100, 50)
    /// with Range 3 unlocks (97, 50), since 9 &lt;= 9, but never (103, 50), which the loop does not
    /// reach. An unknown id changes no cell, but the shadow message is still published.
    /// </summary>
    private void UnlockArea(string extensionId)
    {
      var extension = _extensions.FirstOrDefault(each => each.id == extensionId);
      if (extension != null)
      {
        for (int x = extension.CellX - extension.Range; x < extension.CellX + extension.Range; x++)
        {
          for (int y = extension.CellY - extension.Range; y < extension.CellY + extension.Range; y++)
          {
            if (Mathf.Pow(x - extension.CellX, 2) + Mathf.Pow(y - extension.CellY, 2) <= Mathf.Pow(extension.Range, 2))
            {
              _map[x, y] = 1;
            }
          }
        }
      }

      // Published once per call, so SetPark sends it once for each replayed id.
      _bus.Publish(new PlayerInShadowChangedMessage(this, false));
    }

    private void OnParkExtended(ParkExtendedMessage message)
    {
      UnlockArea(message.ExtensionId);

      // In a daily instance IsPositionUnlocked is true for every non-negative cell, so every
      // entity that has a cell is taken.
      foreach (var entity in _parkManager.EntityManager.GetEntities().Where(each => each.Spatial.Cell != null && IsPositionUnlocked(each.Spatial.Cell.X, each.Spatial.Cell.Y)))
      {
        // Only renderers that have the shadow state are touched, and their state is cleared by
        // setting it to null.
        if (entity.Renderer.HasState("shadow"))
        {
          entity.Renderer.State = null;
        }
      }
    }

    /// <summary>
    /// Negative coordinates are always locked. A daily instance treats every other cell as
    /// unlocked; otherwise the map decides, so SetPark must have allocated it.
    /// </summary>
    public bool IsPositionUnlocked(int x, int y)
    {
      if (x < 0 || y < 0)
      {
        return false;
      }

      return _instanceManager.Current.IsDaily || _map[x, y] == 1;
    }

    public IEnumerable<IParkExtension> GetUserExtensions()
    {
      // Lazily filtered: each enumeration checks the current park data again, so ownership changes
      // between calls show up.
      return _extensions.Where(e => HasUserExtension(e.id)).Cast<IParkExtension>();

    }

    public bool HasUserExtension(string extensionId)
    {
      // Without park data, no extension counts as owned.
      if (_parkManager.ParkData == null)
      {
        return false;
      }

      foreach (var extension in _parkManager.ParkData.UnlockedExtensions)
      {
        if (extension == extensionId)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// True when at least one of the ids is owned, and also when the list is null or empty, so an
    /// empty list means no requirement.
    /// </summary>
    public bool HasUserExtension(IEnumerable<string> extensionIds)
    {
      if (extensionIds == null || extensionIds.Count() == 0)
      {
        return true;
      }

      foreach (var extensionId in extensionIds)
      {
        if (HasUserExtension(extensionId))
        {
          return true;
        }
      }

      return false;
    }

    public IParkExtension GetExtension(MongoId extensionId)
    {
      // Matches against the template's _id and returns null when no template matches.
      return _extensions.FirstOrDefault(c => c._id == extensionId);
    }

    public IEnumerable<IParkExtension> GetExtensions()
    {
      return _extensions.Cast<IParkExtension>();
    }

    /// <summary>
    /// From the extensions not yet owned, keeps those whose prerequisites are met and whose world
    /// position is inside the main camera's viewport. Among these it takes the one closest to the
    /// drop cell on the X/Y cell plane and starts buying it. Example: a drop at (10, 10) with
    /// candidates at (13, 14) and (20, 10) gives distances 5 and 10, so (13, 14) wins. Candidates
    /// 9999 or more cells away are never chosen. The choice is returned even if ExtendPark returns
    /// early or the player declines.
    /// </summary>
    public IParkExtension UnlockNearestExtension(Cell DropPoint)
    {
      var NearestExtensionDist = 9999f;
      IParkExtension toUnlock = null;
      var availableExtensions = GetUserExtensions();
      var lockedExtensions = GetExtensions().Except(availableExtensions);
      foreach (var extension in lockedExtensions)
      {
        // The world position is built as (CellX, CellZ, -CellY), the same mapping
        // ExtensionPointSpawner uses to place points.
        if (UnlockPrerequisitesFulfilled(extension) && IsPointInViewPort(new Vector3(extension.CellX, extension.CellZ, -extension.CellY)))
        {
          var dist = GetDistance(new Vector3(DropPoint.X, DropPoint.Y, 0), new Vector3(extension.CellX, extension.CellY, 0));
          if (dist < NearestExtensionDist)
          {
            toUnlock = extension;
            NearestExtensionDist = dist;
          }
        }
      }

      if (toUnlock != null)
      {
        ExtendPark(toUnlock);
      }

      return toUnlock;
    }

    /// <summary>
    /// True when the extension has no prerequisites; otherwise false as soon as one prerequisite id
    /// is not owned.
    /// </summary>
    private bool UnlockPrerequisitesFulfilled(IParkExtension extension)
    {
      var fulfilled = true;
      foreach (var prevExtension in extension.PrevExtensions)
      {
        if (!HasUserExtension(prevExtension))
        {
          fulfilled = false;
          break;
        }
      }

      return fulfilled;
    }

    private bool IsPointInViewPort(Vector3 point)
    {
      var screenPoint = Camera.main.WorldToViewportPoint(point);
      // Only the x and y of the viewport point are tested, each against the range 0 to 1.
      var onScreen = (screenPoint.x >= 0f && screenPoint.x <= 1f && screenPoint.y >= 0f && screenPoint.y <= 1f);
      return onScreen;
    }

    /// <summary>
    /// Plain Euclidean distance over all three axes.
    /// </summary>
    private float GetDistance(Vector3 A, Vector3 B)
    {
      Vector3 Dist = new Vector3(B.x - A.x, B.y - A.y, B.z - A.z);
      float Mag = Mathf.Sqrt(Mathf.Pow(Dist.x, 2) + Mathf.Pow(Dist.y, 2) + Mathf.Pow(Dist.z, 2));
      return Mag;
    }

    public void ExtendPark(IParkExtension extension)
    {
      // Returns without a popup or a message while a dialogue is open or the feature is disabled.
      if (_dialogueManager.InDialogue || !Enabled) return;
      if (UnlockPrerequisitesFulfilled(extension))
      {
        var request = new BuyExtensionRequest(extension);
        // Payment runs only from the confirmation callback, so dismissing the popup buys nothing.
        request.ShowConfirmationPopup(Loca.Get("popup_buy_extension_title"), Loca.Get("popup_buy_extension_content"), delegate
        {
          _paymentManager.ExecuteRequest(request);
        }, "icon_sunstone", null, "alert_button_yes");
      }
      else
      {
        var MessageTitle = Loca.Get("popup_buy_extension_prerequisite_not_fulfilled_title");
        var MessageText = Loca.Get("popup_buy_extension_prerequisite_not_fulfilled_content");
        // A player who lacks a prerequisite gets a text message instead of the purchase popup.
        _bus.Publish(new ShowTextMessage(this, MessageText, MessageTitle, "fehlt"));
      }
    }

    public ITemplateRequest GetRequest()
    {
      // Loads the templates through extension/getExtensions with the Extensions cache table;
      // OnGetExtensionResult stores the result.
      return new TemplateRequest<List<VOParkExtension>>((result, cached) => OnGetExtensionResult(result, cached), "extension", "getExtensions", DBCache.Table.Extensions);
    }

    /// <summary>
    /// The cached flag is ignored, so cached and fresh results are handled alike.
    /// </summary>
    private void OnGetExtensionResult(List<VOParkExtension> result, bool cached)
    {
      _extensions = result;
    }
  }
}
