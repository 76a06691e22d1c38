namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// Where an entity stands: its anchor Cell plus a fractional offset (X, Y, Z), its footprint
    /// relative to the anchor (LocalCells) and on the map (OccupiedCells), its rotation in degrees
    /// and its scale. Every change it reports to its owner's ISpatialStateListener modules advances
    /// StateRevision.
    /// </summary>
    public interface ISpatialModule : IGameEntityModule
    {
        float X { get; }
        float Y { get; }
        float Z { get; }

        Cell Cell { get; }
        Cell CenterCell { get; }
        int StateRevision { get; }
        float Rotation { get; set; }
        float Scale { get; set; }

        CellSet LocalCells { get; }
        CellSet OccupiedCells { get; }

        /// <summary>
        /// Places the entity at (x, y, z) with the given local footprint.
        /// </summary>
        void Init(float x, float y, CellSet localOccupiedCells, float z);
        void MoveTo(Cell cell);
        void MoveTo(float x, float y, float z = 0.0f);

        /// <summary>
        /// Lays the footprint out again for the current Rotation.
        /// </summary>
        void RotateSnap();
    }
}
