/*
 * The same store with a string type added to each key, so both adding and lookup need a type and
 * an id.
 */
namespace GalsaNia.Quatatia.Park.Factories
{
    public interface IGameObjectDefinitionRepositoryManager
    {
        void ConditionallyAddGameObjectDefinition(string type, string id, GameObjectDefinition def);
        GameObjectDefinition GetGameObjectDefinition(string type, string id);
    }
}
