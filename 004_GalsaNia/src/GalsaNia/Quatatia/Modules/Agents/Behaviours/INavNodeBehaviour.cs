/*
 * Agent behaviour that also takes its forbidden nodes as a short flags value.
 */
namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public interface INavNodeBehaviour : IAgentBehaviour
    {
        void SetForbiddenNodes(short flags);
    }
}
