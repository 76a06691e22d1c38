/*
 * Wraps each material supplier in the park data as level content for the level generator, sized
 * from the occupation bounds of the definition found by its supplier id.
 */
using System.Collections.Generic;
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.Games.ZooMobile;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Park.MaterialSupplier;

namespace GalsaNia.Quatatia.Modules.DailyMap.ContentSpaces
{
    internal class MaterialSupplierLevelContent : ParkObjectLevelContent
    {
        public MaterialSupplierLevelContent(VOMaterialSupplier parkObject, byte xExpaned, byte zExpand) : base(parkObject, xExpaned, zExpand)
        {
        }

        public override ILevelContent Dependency { get; set; }
        /// <summary>
        /// Reports the material supplier game object type, the same constant used for the
        /// definition lookup below.
        /// </summary>
        public override object Type => ZooMobileFactoryManager.GAME_OBJECT_TYPE_MATERIAL_SUPPLIER;

        public static void AddLevelContent(LevelContentPool levelContent, IEnumerable<VOMaterialSupplier> suppliers, IGameObjectDefinitionRepositoryManager repository)
        {
            foreach (var supplier in suppliers)
            {
                var def = repository.GetGameObjectDefinition(ZooMobileFactoryManager.GAME_OBJECT_TYPE_MATERIAL_SUPPLIER, supplier.MaterialSupplierId);
                // Bounds width becomes the X extent and height the Z extent of Size; both are cast
                // to byte.
                levelContent.Add(new MaterialSupplierLevelContent(supplier, (byte)def.occupation.Bounds.Width, (byte)def.occupation.Bounds.Height));
            }
        }
    }
}
