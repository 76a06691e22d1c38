/*
 * Wraps each container as level-generator content, with a footprint taken from its game-object
 * definition. AddLevelContent looks up each definition by container_id under the container type
 * and adds one entry per container to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Modules.Containers;
using GalsaNia.Quatatia.Park.Factories;

namespace GalsaNia.Quatatia.Modules.DailyMap.ContentSpaces
{
    class ContainerLevelContent : ParkObjectLevelContent
    {
        public ContainerLevelContent(VOContainer parkObject, byte xExpaned, byte zExpand) : base(parkObject, xExpaned, zExpand)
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
            get { return ZooMobileFactoryManager.GAME_OBJECT_TYPE_CONTAINER; }
        }

        public static void AddLevelContent(LevelContentPool levelContent, IEnumerable<VOContainer> containers, IGameObjectDefinitionRepositoryManager repository)
        {
            foreach (VOContainer container in containers)
            {
                var definition = repository.GetGameObjectDefinition(ZooMobileFactoryManager.GAME_OBJECT_TYPE_CONTAINER, (string)container.container_id);

                //add container as content
                levelContent.Add(new ContainerLevelContent(container, (byte)definition.occupation.Bounds.Width, (byte)definition.occupation.Bounds.Height)); // actual foot print
            }
        }
    }
}
