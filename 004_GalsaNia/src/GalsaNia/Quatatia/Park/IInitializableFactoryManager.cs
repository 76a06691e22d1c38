/*
 * Factory manager calls: DeInitialize, ClearProtoypes, and GameObjectDefinition registration by
 * type and id.
 */
using GalsaNia.Quatatia.Park.Factories;

namespace GalsaNia.Quatatia.Park

{
    public interface IInitializableFactoryManager
    {
        void DeInitialize();
        void ClearProtoypes();
        void ConditionallyAddGameObjectDefinition(string type, string id, GameObjectDefinition def);
    }
}
