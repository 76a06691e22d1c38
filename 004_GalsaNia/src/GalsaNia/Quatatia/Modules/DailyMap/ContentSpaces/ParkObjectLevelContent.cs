/*
 * Base for level content backed by a park object: it keeps the object, so placed cells can be
 * written back to it, and a footprint.
 */
using GalsaNia.LevelGenerator;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Modules.DailyMap.ContentSpaces
{
    internal abstract class ParkObjectLevelContent : ILevelContent
    {
        public ParkObjectLevelContent(VOParkObject parkObject, byte xExpaned, byte zExpand)
        {
            ParkObject = parkObject;
            // The Y extent is zero, so the footprint is flat and covers only X and Z.
            Size = new Cuboid(0, 0, 0, xExpaned, 0, zExpand);
        }

        public Cuboid Size { get; private set; }
        public VOParkObject ParkObject { get; private set; }
        public abstract ILevelContent Dependency { get; set; }
        public abstract object Type { get; }
    }
}
