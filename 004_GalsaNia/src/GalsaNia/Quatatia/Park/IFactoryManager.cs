/*
 * Central factory access: entities come from a construction plan, from VOParkObject data, or from
 * a template id with a data Type, each either with or without adding. GetFactory<T> and Factories
 * expose the factories.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park
{
    public interface IFactoryManager
    {
        /// <summary>
        /// andAdd defaults to true and data to null.
        /// </summary>
        GameEntity CreateNewEntityFromPlan(IConstructionPlan plan, VOParkObject data = null, bool andAdd = true);
        GameEntity CreateEntity(VOParkObject data);
        GameEntity CreateEntityAndAdd(VOParkObject data);
        GameEntity CreateNewEntityAndAdd(string templateId, System.Type dataType, MongoId forcedId = null);
        GameEntity CreateNewEntity(string templateId, System.Type dataType);
        T GetFactory<T>();
        IEnumerable<IQuataTiaEntityFactory> Factories { get; }
    }
}
