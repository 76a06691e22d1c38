/*
 * Holds the behaviour jobs of an agent and lists their type names in an editor GUI.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Agents;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Test.DebugInfos
{
    public class BehaviourDebugInfo
    {
        public IEnumerable<IBehaviourJob> CurrentJobs { get; set; }
        public void Update(IEnumerable<IBehaviourJob> currentJobs)
        {
            // Keeps the enumerable as given. It is enumerated again on every draw, so it shows its
            // contents at drawing time.
            CurrentJobs = currentJobs;
        }

        public virtual void DrawEditor()
        {
            GUILayout.Label("Jobs:");

            if (CurrentJobs != null)
            {
                foreach (var job in CurrentJobs)
                {
                    GUILayout.Label("-" + job.GetType());
                }
            }
        }
    }
}
