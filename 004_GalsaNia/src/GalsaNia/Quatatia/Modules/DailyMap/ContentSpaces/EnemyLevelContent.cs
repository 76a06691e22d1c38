/*
 * Wraps each enemy as level-generator content, with a footprint taken from its game-object
 * definition. AddLevelContent looks up each definition by TemplateId under the enemy type and adds
 * one entry per enemy to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Park.Factories;

namespace GalsaNia.Quatatia.Modules.DailyMap.ContentSpaces
{
    class EnemyLevelContent : ParkObjectLevelContent
    {
        public EnemyLevelContent(VOEnemy parkObject, byte xExpaned, byte zExpand) : base(parkObject, xExpaned, zExpand)
        {
        }

        /// <summary>
        /// Plain auto-property that stays null unless assigned.
        /// </summary>
        public override ILevelContent Dependency
        {
            get; set;
        }

        public override object Type
        {
            get { return ZooMobileFactoryManager.GAME_OBJECT_TYPE_ENEMY; }
        }

        public static void AddLevelContent(LevelContentPool levelContent, IEnumerable<VOEnemy> enemies, IGameObjectDefinitionRepositoryManager repository)
        {
            foreach (VOEnemy enemy in enemies)
            {
                var definition = repository.GetGameObjectDefinition(ZooMobileFactoryManager.GAME_OBJECT_TYPE_ENEMY, enemy.TemplateId);

                //add enemy as content
                levelContent.Add(new EnemyLevelContent(enemy, (byte)definition.occupation.Bounds.Width, (byte)definition.occupation.Bounds.Height)); // actual foot print
            }
        }
    }
}
