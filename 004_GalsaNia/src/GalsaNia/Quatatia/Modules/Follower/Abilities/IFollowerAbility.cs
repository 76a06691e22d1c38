using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Follower;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Follower.Abilities
{
    /// <summary>
    /// Interface for a Ability (Follower) Template
    /// </summary>
    public interface IFollowerAbility
    {
        /// <summary>
        /// Extends the follower data.
        /// </summary>
        /// <param name="data">The follower data.</param>
        void ExtendData(VOFollower data);
        void FollowerSelected(VOFollower follower);
        void AddBackendParams(VOFollower follower, Dictionary<string, object> backendParams);
    }
}
