/*
 * Enemy data provider that passes the enemy template and instance data to the park object base
 * under the ENEMIES entity type; KillEnemyCommand reads its Data, Owner and Id.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Modules.Enemies {

	public class EnemyDataProvider : ParkObjectDataProvider<VOEnemyTemplate, VOEnemy>
	{
		public static int InstanceCount;
		
		public EnemyDataProvider(GameEntity owner, VOEnemyTemplate template, VOEnemy enemy, IBatchManager executionBatchManager, IMessageBus bus) : 
			base(owner, template, enemy, GameEntityTypeStone.ENEMIES, executionBatchManager)
		{
		
		}
	}
}
