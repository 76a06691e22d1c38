/*
 * An approach behaviour with approach radius 1, awareness radius 5 and forbidden-node flags 1. It
 * acts only while the player module reports that the player may be attacked; otherwise FillQueue
 * queues nothing.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Modules.Player;

namespace GalsaNia.Quatatia.Modules.Agents.Behaviours
{
    public class CrawlerApproachBehaviour : ApproachBehaviour
    {
        public CrawlerApproachBehaviour(ITerrain terrain, GameEntity targetEntity, Func<Cell, bool> approachCondition = null)
                : base(terrain, targetEntity, 1, 5, approachCondition)
        {
            SetForbiddenNodes(1);
        }

        public override void FillQueue(Queue<IBehaviourJob> jobs, GameEntity owner, float dtime, IAgentController ctrl)
        {
            if (PlayerModule.Instance.MayBeAttacked)
            {
                base.FillQueue(jobs, owner, dtime, ctrl);
            }
        }
    }
}
