/*
 * Tracks which entities an enclosure contains and judges whether an animal may be placed in it.
 * Registration keeps the contained set and each entity's IEnclosureObjectModule back reference in
 * step, and that set feeds the space check. GetInvalidCells rejects every cell while the enclosure
 * is locked or for non-animals; otherwise it combines a space check with an optional fence check
 * read from the terrain service. CanHost is the same test with the fence check skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
public class EnclosureContainerModule : IDisposable, IGameEntityModule, IHostsEntities {
    private readonly GameEntity _entity;
    private EnclosureDataProvider _dataProvider;
    private readonly HashSet<GameEntity> _containedObjects;
    private bool _disposed;
    /// <summary>
    /// Shared by all instances: each constructor adds one and the finalizer subtracts one.
    /// </summary>
    public static int InstanceCount = 0;

    public EnclosureContainerModule(EnclosureDataProvider dataProvider, GameEntity entity, IMessageBus messageBus) {
        _entity = entity;
        _containedObjects = new HashSet<GameEntity>();
        _dataProvider = dataProvider;
        InstanceCount++;
    }

    public GameEntity Owner { get; set; }

    /// <summary>
    /// Only sets the back reference on animals whose stored enclosure id matches this enclosure;
    /// the contained set is left as it is, so the space check does not count these animals until
    /// they are registered.
    /// </summary>
    public void InitializeContainedEntities(IEntityManager current) {
        IEnumerable<GameEntity> animals = current.GetEntitiesOfType(GameEntityTypeStone.ANIMALS);
        foreach (GameEntity animal in animals) {
            if (animal.GetModule<AnimalDataProvider>().Data.EnclosureInstanceId == _dataProvider.Id) {
                animal.GetModule<IEnclosureObjectModule>().EnclosureEntity = _entity;
            }
        }
    }

    /// <summary>
    /// Duplicates return early, so an entity's modules are pointed at this enclosure only on its
    /// first registration.
    /// </summary>
    public void RegisterContainedEntity(GameEntity entity) {
        if (_containedObjects.Contains(entity))
            return;

        _containedObjects.Add(entity);

        IEnumerable<IEnclosureObjectModule> enclosureObjects = entity.GetModules<IEnclosureObjectModule>();
        foreach (IEnclosureObjectModule enclosureObject in enclosureObjects) {
            enclosureObject.EnclosureEntity = _entity;
        }
    }

    /// <summary>
    /// Unknown entities are ignored; for a contained one every enclosure object module loses its
    /// enclosure reference.
    /// </summary>
    public void UnregisterContainedEntity(GameEntity entity) {
        if (!_containedObjects.Contains(entity))
            return;

        _containedObjects.Remove(entity);

        IEnumerable<IEnclosureObjectModule> enclosureObjects = entity.GetModules<IEnclosureObjectModule>();
        foreach (IEnclosureObjectModule enclosureObject in enclosureObjects) {
            enclosureObject.EnclosureEntity = null;
        }
    }

    public IEnumerable<Cell> GetInvalidCells(GameEntity entity, out IEnumerable<NotPlacableReason> reasons,
        bool ignoreEntity) {
        List<NotPlacableReason> reasonsList = new List<NotPlacableReason>();
        // reasons is bound to the list before any branch, so callers always receive a list,
        // possibly empty.
        reasons = reasonsList;

        if (_dataProvider.Data.Locked) {
            reasonsList.Add(NotPlacableReason.EnclosureLocked);
            return entity.Spatial.OccupiedCells;
        }
        if (entity.HasModule<AnimalDataProvider>()) {
            List<Cell> cellList = new List<Cell>();
            return GetAnimalInvalidCells(entity, reasonsList, cellList, ignoreEntity);
        } else {
            reasonsList.Add(NotPlacableReason.NotAnAnimal);
        }

        // fall through error case
        return entity.Spatial.OccupiedCells;
    }

    /// <summary>
    /// Both checks may add the same cells; Distinct collapses them, so a 2x2 animal lacking space
    /// that also stands on one fence cell yields its four cells, not five.
    /// </summary>
    private IEnumerable<Cell> GetAnimalInvalidCells(GameEntity entity,
        List<NotPlacableReason> reasonsList, List<Cell> cellList, bool ignoreEntity) {
        if (!HasActualSpaceFor(entity)) {
            reasonsList.Add(NotPlacableReason.NotEnoughPlace);
            cellList.AddRange(entity.Spatial.OccupiedCells);
        }
        if (!ignoreEntity) {
            GetInvalidCells(entity, reasonsList, cellList);
        }

        return cellList.Distinct();
    }

    private void GetInvalidCells(GameEntity entity, List<NotPlacableReason> reasonsList,
        List<Cell> cellList) {
        ITerrain terrain = ServiceLocator.Instance.GetService<ITerrain>();
        // The cells without a navigation node or with a blocked one, which counts as standing on
        // the fence.
        Cell[] fenceCells = entity.Spatial.OccupiedCells
            .Where(e => terrain.GetNavigationNode(e) == null || terrain.GetNavigationNode(e).Blocked).ToArray();
        if (fenceCells.Any()) {
            reasonsList.Add(NotPlacableReason.PlacedOnFence);
            cellList.AddRange(fenceCells);
        }
    }

    public bool CanHost(GameEntity entity) {
        IEnumerable<NotPlacableReason> reasons;
        return !GetInvalidCells(entity, out reasons, true).Any();
    }

    /// <summary>
    /// Free space is the enclosure's Space minus the NeededSpace of every contained animal except
    /// this one: Space 10 with residents needing 3 and 4 leaves 3, enough for an animal needing 3.
    /// Removing the entity's own provider keeps an animal already inside from counting against
    /// itself; non-animals get false.
    /// </summary>
    public bool HasActualSpaceFor(GameEntity entity) {
        AnimalDataProvider animal = entity.GetModule<AnimalDataProvider>();
        if (animal != null) {
            List<AnimalDataProvider> list =
                _containedObjects.SelectMany(each => each.GetModules<AnimalDataProvider>()).ToList();
            list.Remove(entity.GetModule<AnimalDataProvider>());
            int neededSpace = animal.Template.NeededSpace;
            int actualSpace = _dataProvider.Data.Space;
            foreach (AnimalDataProvider other in list) {
                actualSpace -= other.Template.NeededSpace;
            }

            return (actualSpace >= neededSpace);
        }

        return false;
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool explicitCall) {
        if (_disposed) {
            return;
        }

        if (explicitCall) {
        }

        _disposed = true;
    }

    ~EnclosureContainerModule() {
        Dispose(false);
        InstanceCount--;
    }
}
