/*
 * A behaviour job that walks an entity to the daily map portal and then deletes it. The
 * constructor resolves the portal's navigation node once, and Start issues the walk with
 * callbacks. Either callback marks the job done, and Stop removes the entity from its entity
 * manager.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Portals;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Terrain.Navigation;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Villagers.Behaviours
{
    public class MoveToPortalAndRemoveJob : IBehaviourJob
    {

        private NavigationNode _targetNode;
        private GameEntity _entity;
        public MoveToPortalAndRemoveJob(GameEntity entity)
        {
            _entity = entity;
            // First throws InvalidOperationException when no portal has type daily_map_portal, so
            // such a portal must exist before this job is created. The target is fixed here and
            // not resolved again later.
            GameEntity targetEntity = entity.EntityManager.GetEntitiesOfType(GameEntityTypeStone.PORTALS)
                            .First(e => e.GetModule<PortalDataProvider>().Template.Type == PortalType.daily_map_portal);
            _targetNode = ServiceLocator.Instance.GetService<ITerrain>().GetNavigationNode(targetEntity.Spatial.Cell, true);
            JobStarted = false;
        }
        public string ForcedNextAnimation
        {
            get;set;
        }

        public bool JobStarted
        {
            get;set;
        }

        public bool DoneForced
        {
            get;set;
        }

        public void Start(GameEntity entity, IAgentController animator)
        {
            JobStarted = true;
            // Reaching the target and a cancelled move both set DoneForced, so IsDone reports true
            // in both cases.
            System.Action onTargetReached = () => OnTargetReached(animator);
            animator.SetMovementTarget(_targetNode, MoveSpeed.Walk, onTargetReached, OnMoveCanceled);
        }

        protected virtual void OnMoveCanceled()
        {
            DoneForced = true;
        }

        protected virtual void OnTargetReached(IAgentController animator)
        {
            DoneForced = true;

        }

        public void Stop(GameEntity entity, IAgentController animator)
        {
            // Removes the entity passed to the constructor, not the entity argument of this call.
            _entity.EntityManager.RemoveEntity(_entity);
        }

        public bool IsDone(GameEntity entity, IAgentController animator)
        {
            return DoneForced;
        }

        /// <summary>
        /// Nothing to do per tick; the movement and its callbacks are handled by the controller.
        /// </summary>
        public void Update(GameEntity entity, IAgentController animator, float dtime)
        {

        }
    }
}
