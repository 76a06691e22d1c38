/*
 * Wraps each animal as level-generator content, with a footprint taken from its game-object
 * definition. AddLevelContent looks up each definition by animal_id under the animal type and adds
 * one entry per animal to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.DailyMap.ContentSpaces
{
    class AnimalLevelContent : ParkObjectLevelContent
    {
        public AnimalLevelContent(VOAnimal parkObject, byte xExpaned, byte zExpand) : base(parkObject, xExpaned, zExpand)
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
            get { return ZooMobileFactoryManager.GAME_OBJECT_TYPE_ANIMAL; }
        }

        public static void AddLevelContent(LevelContentPool levelContent, IEnumerable<VOAnimal> animals, IGameObjectDefinitionRepositoryManager repository)
        {
            foreach (VOAnimal animal in animals)
            {
                GameObjectDefinition definition = repository.GetGameObjectDefinition(ZooMobileFactoryManager.GAME_OBJECT_TYPE_ANIMAL, (string)animal.animal_id);
                //add animal as content

                levelContent.Add(new AnimalLevelContent(animal, (byte)definition.occupation.Bounds.Width, (byte)definition.occupation.Bounds.Height)); // actual foot print
            }
        }
    }
}
