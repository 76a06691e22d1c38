/*
 * Entity factory over park object templates. It creates a GameEntity from a template id,
 * optionally with a forced MongoId, or from VOParkObject data, looks up templates by id or game
 * object type, and reports whether it builds from a ConstructionCategory.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Construction;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park.Factories
{
    public interface IQuataTiaEntityFactory
    {
        GameEntity CreateNewEntityByTemplateId(string templateId, MongoId forcedId = null);
        Boolean BuildsFromConstructionCategory(ConstructionCategory category);
        VOParkObjectTemplate GetTemplate(string templateId);
        VOParkObjectTemplate GetTemplateByType(string gameObjectType);
        GameEntity CreateEntity(VOParkObject data);
        IEnumerable<VOParkObjectTemplate> GetTemplates();
    }
}
