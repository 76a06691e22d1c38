/*
 * Turns each fishing spot in the park data into level content for the level generator, sized by
 * the occupation bounds of the definition looked up by its fishing spot id.
 */
using System.Collections.Generic;
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Modules.Fishing;
using GalsaNia.Quatatia.Park.Factories;

namespace GalsaNia.Quatatia.Modules.DailyMap.ContentSpaces
{
    internal class FishingSpotLevelContent : ParkObjectLevelContent
    {
        public FishingSpotLevelContent(VOFishingSpot parkObject, byte xExpaned, byte zExpand) : base(parkObject, xExpaned, zExpand)
        {
        }

        public override ILevelContent Dependency { get; set; }
        /// <summary>
        /// The same type constant is used below to look up the definition, so the reported type and
        /// the footprint come from one game object type.
        /// </summary>
        public override object Type => ZooMobileFactoryManager.GAME_OBJECT_TYPE_FISHING_SPOT;

        public static void AddLevelContent(LevelContentPool levelContent, IEnumerable<VOFishingSpot> fishingSpots, IGameObjectDefinitionRepositoryManager repository)
        {
            foreach (var fishingSpot in fishingSpots)
            {
                var def = repository.GetGameObjectDefinition(ZooMobileFactoryManager.GAME_OBJECT_TYPE_FISHING_SPOT, fishingSpot.fishing_spot_id);
                // Bounds width becomes the X extent and height the Z extent of Size; both are cast
                // to byte.
                levelContent.Add(new FishingSpotLevelContent(fishingSpot, (byte)def.occupation.Bounds.Width, (byte)def.occupation.Bounds.Height));
            }
        }
    }
}
