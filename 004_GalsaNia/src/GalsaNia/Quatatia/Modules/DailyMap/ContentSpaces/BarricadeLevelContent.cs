/*
 * Wraps each barricade as level-generator content, with a footprint taken from its game-object
 * definition. AddLevelContent looks up each definition under the barricade object type and adds
 * one entry per barricade to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Modules.Barricades;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park;
using GalsaNia.Core.Service;
using GalsaNia.WonderlandEditor;

namespace GalsaNia.Quatatia.Modules.DailyMap.ContentSpaces
{
    class BarricadeLevelContent : ParkObjectLevelContent
    {
        public BarricadeLevelContent(VOBarricade parkObject, byte xExpaned, byte zExpand) : base(parkObject, xExpaned, zExpand)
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
            get { return ZooMobileFactoryManager.GAME_OBJECT_TYPE_BARRICADE_OBJECT; }
        }

        public static void AddLevelContent(LevelContentPool levelContent, IEnumerable<VOBarricade> barricades, IGameObjectDefinitionRepositoryManager repository)
        {
            foreach (VOBarricade barricade in barricades)
            {
                // The lookup uses the barricade's TemplateId, so two barricades that share a
                // template get the same footprint.
                GameObjectDefinition definition = repository.GetGameObjectDefinition(ZooMobileFactoryManager.GAME_OBJECT_TYPE_BARRICADE_OBJECT, barricade.TemplateId);

                //add barricade as content
                levelContent.Add(new BarricadeLevelContent(barricade, (byte)definition.occupation.Bounds.Width, (byte)definition.occupation.Bounds.Height)); // actual foot print
            }
        }
    }
}
