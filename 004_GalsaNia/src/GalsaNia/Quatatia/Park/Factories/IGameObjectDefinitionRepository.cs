/*
 * Stores GameObjectDefinition values by string id through ConditionallyAddGameObjectDefinition and
 * returns them by id.
 */
namespace GalsaNia.Quatatia.Park.Factories
{
    public interface IGameObjectDefinitionRepository
    {
        void ConditionallyAddGameObjectDefinition(string id, GameObjectDefinition def);
        GameObjectDefinition GetGameObjectDefinition(string id);
    }
}
