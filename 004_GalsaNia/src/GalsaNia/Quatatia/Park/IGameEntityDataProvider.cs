/*
 * Entity data with a string id, commit calls for creation, removal and update, and UpdateData
 * taking a JToken.
 */
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Park
{
    public interface IGameEntityDataProvider
    {
        string Id { get; }
        void CommitEntityCreation();
        void CommitEntityRemoval();
        void CommitUpdate();
        void UpdateData(JToken jToken);
    }
}
