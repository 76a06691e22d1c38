/*
 * Tracks an entity's position and shape. The position is an integer anchor Cell plus fractional
 * offsets. The shape is a local cell set, from which a global set is derived by rotating by
 * Rotation and translating so its top-left cell sits at Cell. Anchor changes, reshapes and
 * rotations rebuild the global set, raise StateRevision and notify the owner's
 * ISpatialStateListener modules, passing a copy of the previous global cells in _rememberedCells.
 * That list is one reused instance, cleared and refilled on the next change. SilentMoveTo and
 * RotateAround adjust state without notifying anyone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Core.Game.Entities.Modules
{
    public class SpatialModule : ISpatialModule
    {
        public static int InstanceCount;

        public SpatialModule(GameEntity owner)
        {
            Owner = owner;
            Cell = Cell.Empty;
            Rotation = 0.0f;
            Scale = 1.0f;
            InstanceCount++;



        }

        ~SpatialModule()
        {
            InstanceCount--;
        }

        public float Y
        {
            get { return Cell.Y + _localOffsetY; }
        }

        public float X
        {
            get { return Cell.X + _localOffsetX; }
        }

        public float Z
        {
            get { return Cell.Z + _localOffsetZ; }
        }

        #region automatic implementation

        public Cell Cell { get; private set; }

        public int StateRevision { get; private set; }

        public float Rotation
        {
            get { return _cellRotation; }
            set
            {
                // The % keeps the sign, so 450 becomes 90 and -90 stays -90. Every assignment,
                // even of the same value, rebuilds the global cells and sends a rotation notice.
                _cellRotation = value%360;
                RotateSnap();
            }
        }

        public float Scale { get; set; }

        /// <summary>
        /// Anchor plus half the global bounds' width and height, at the anchor's Z.
        /// </summary>
        public Cell CenterCell
        {
            get
            {
                return
                    Cell.GetCell(Cell.X + _globalOccupiedCells.Bounds.Width/2,
                                 Cell.Y + _globalOccupiedCells.Bounds.Height/2,
                                 Cell.Z);
            }
        }

        /// <summary>
        /// Updates only the anchor and offsets. Global cells, StateRevision and listeners are
        /// untouched, so OccupiedCells keeps the old positions until the next Move, Reset or
        /// rotation.
        /// </summary>
        public void SilentMoveTo(float x, float y, float z=0.0f)
        {
            var newCellX = (int)Math.Floor(x);
            var newCellY = (int)Math.Floor(y);
            var newCellZ = (int) Math.Floor(z);
            Cell = Cell.GetCell(newCellX, newCellY, newCellZ);
            _localOffsetX = x - newCellX;
            _localOffsetY = y - newCellY;
            _localOffsetZ = z - newCellZ;
        }

        public void MoveTo(Cell cell)
        {
            MoveTo(cell.X, cell.Y, cell.Z);
        }

        /// <summary>
        /// Converted into a delta from the current X, Y, Z. Example: from X 2.5, MoveTo(5) gives dx
        /// 2.5, which lands on cell 5 with offset 0.
        /// </summary>
        public void MoveTo(float x, float y, float z=0.0f)
        {
            Move(x - X, y - Y, z - Z);
        }

        /// <summary>
        /// Global cells are rebuilt and listeners told only when the anchor cell changes; movement
        /// within a cell only changes the offsets.
        /// </summary>
        public void Move(float dx, float dy, float dz = 0.0f)
        {
            var old = Cell;
            _localOffsetX += dx;
            _localOffsetY += dy;
            _localOffsetZ += dz;
            

            if (AdjustCellAndLocalOffset())
            {
                // The snapshot must be taken before RenewGlobalOccupiedCells refills the set in
                // place, or listeners would see the new cells as the old ones.
                RememberCellSet(_globalOccupiedCells);
                RenewGlobalOccupiedCells();
                OnMoved(old, Cell, _rememberedCells);
            }
        }

        private bool AdjustCellAndLocalOffset()
        {
            var ret = false;
            var finalX = Cell.X + _localOffsetX;
            var finalY = Cell.Y + _localOffsetY;
            var finalZ = Cell.Z + _localOffsetZ;
            var newCellX = (int) Math.Floor(finalX);
            var newCellY = (int) Math.Floor(finalY);
            var newCellZ = (int) Math.Floor(finalZ);

            if (newCellX != Cell.X)
            {
                ret = true;
                _localOffsetX = finalX - newCellX;
            }

            if (newCellY != Cell.Y)
            {
                ret = true;
                _localOffsetY = finalY - newCellY;
            }

            if (newCellZ != Cell.Z)
            {
                ret = true;
                _localOffsetZ = finalZ - newCellZ;
            }

            if (ret)
            {
                Cell = Cell.GetCell(newCellX, newCellY, newCellZ);
            }

            return ret;
        }

        /// <summary>
        /// Every listener always gets both a move and a deform notice, bypassing OnMoved's
        /// same-cell check, while StateRevision rises only once. Global cells are built here by
        /// plain translation, without applying Rotation.
        /// </summary>
        public void Init(float x, float y, CellSet localOccupiedCells, float z=0f)
        {
            var old = Cell;
            var newCellX = (int)Math.Floor(x);
            var newCellY = (int) Math.Floor(y);
            var newCellZ = (int) Math.Floor(z);
            Cell = Cell.GetCell(newCellX, newCellY, newCellZ);
            _localOffsetX = x - newCellX;
            _localOffsetY = y - newCellY;
            _localOffsetZ = z - newCellZ;
            RememberCellSet(_globalOccupiedCells);
            _localOccupiedCells = localOccupiedCells;
            _globalOccupiedCells.Clear();
            // no need to deform inside, just do it manually
            foreach (var localCell in localOccupiedCells)
            {
                _globalOccupiedCells.Add(Cell.GetCell(localCell.X + newCellX, localCell.Y + newCellY, localCell.Z + newCellZ));
            }

            StateRevision++;

            foreach (var module in Owner.GetModules<ISpatialStateListener>())
            {
                module.OnSpatialMoved(old, Cell, _rememberedCells);
                module.OnDeformed(_rememberedCells);
            }
        }

        /// <summary>
        /// Copies element by element into the reused list, so the snapshot survives the in-place
        /// refill of _globalOccupiedCells.
        /// </summary>
        private void RememberCellSet(CellSet cells)
        {
            _rememberedCells.Clear();
            foreach (var cell in cells)
            {
                _rememberedCells.Add(cell);
            }
        }

        /// <summary>
        /// Treated as moved when the anchor cell differs, and as deformed when the new local set
        /// differs by content. Passing the same instance counts as not deformed. The deform notice
        /// is sent before the move notice, both with the same snapshot, and each raises
        /// StateRevision. When neither applies, offsets still update silently.
        /// </summary>
        public void Reset(float x, float y, CellSet localOccupiedCells, float z = 0f)
        {
            var old = Cell;
            var newCellX = (int) Math.Floor(x);
            var newCellY = (int) Math.Floor(y);
            var newCellZ = (int) Math.Floor(z);
            Cell = Cell.GetCell(newCellX, newCellY, newCellZ);
            var isMoved = Cell != old;
            _localOffsetX = x - newCellX;
            _localOffsetY = y - newCellY;
            _localOffsetZ = z - newCellZ;
            RememberCellSet(_globalOccupiedCells);
            // Example: old {(0,0),(1,0)} and new {(0,0),(0,1)} have equal counts, but Except is
            // non-empty, so the shape counts as deformed.
            var isDeformed = _localOccupiedCells != localOccupiedCells
                             &&
                             (localOccupiedCells.Count != _localOccupiedCells.Count ||
                              localOccupiedCells.Except(_localOccupiedCells).Any() ||
                              _localOccupiedCells.Except(localOccupiedCells).Any());
            if (isDeformed)
                _localOccupiedCells = localOccupiedCells;

            if (isDeformed || isMoved)
                RenewGlobalOccupiedCells();
            if (isDeformed)
                OnDeformed(_rememberedCells);
            if (isMoved)
                OnMoved(old, Cell, _rememberedCells);
        }

        private void OnDeformed(IEnumerable<Cell> oldOccupiedCells)
        {
            StateRevision++;

            foreach (var module in Owner.GetModules<ISpatialStateListener>())
                module.OnDeformed(oldOccupiedCells);
        }


        private void OnMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
        {
            if (old == @new)
                return;

            StateRevision++;

            foreach (var module in Owner.GetModules<ISpatialStateListener>())
                module.OnSpatialMoved(old, @new, oldOccupiedCells);
        }


        private void OnRotated()
        {
            StateRevision++;

            foreach (var module in Owner.GetModules<ISpatialStateListener>())
                module.OnSpatialRotated(_globalOccupiedCells);
        }

        /// <summary>
        /// Rotates the global cells in place about (rotX, rotY), converting degrees to radians, and
        /// re-anchors Cell on the new top-left cell. Local cells, StateRevision and listeners are
        /// untouched, so a later rebuild starts from the local shape with the accumulated rotation.
        /// </summary>
        public void RotateAround(float rotX, float rotY, float rotation)
        {
            _globalOccupiedCells.RotateAround(rotX, rotY, rotation * Math.PI / 180);
            _cellRotation = (_cellRotation + rotation)%360;
            Cell = _globalOccupiedCells.GetTopLeftCell();
        }

        /// <summary>
        /// Rebuilds the global cells by rotating the local shape about the origin, then shifting it
        /// so its top-left cell coincides with Cell. OnRotated always follows.
        /// </summary>
        public void RotateSnap()
        {
            _localOccupiedCells.RotatedAroundCopyTo(0, 0, Rotation*Math.PI/180, _globalOccupiedCells);
            var topLeft = _globalOccupiedCells.GetTopLeftCell();
            _globalOccupiedCells.Translate(Cell.X - topLeft.X, Cell.Y - topLeft.Y, Cell.Z - topLeft.Z);
            OnRotated();
        }

        #endregion

        #region implementation of ISpatialModule

        public CellSet LocalCells
        {
            get { return _localOccupiedCells; }
        }

        public bool Occupies(Cell cell)
        {
            return _globalOccupiedCells.Contains(cell);
        }

        public CellSet OccupiedCells
        {
            get { return _globalOccupiedCells; }
        }

        #endregion

        private float _localOffsetX;
        private float _localOffsetY;
        private float _localOffsetZ;
        private CellSet _localOccupiedCells = new CellSet(0, 0, 0, 0, 0, 1);
        private CellSet _globalOccupiedCells = new CellSet(0, 0, 0, 0, 0, 1);
        private float _cellRotation = 0;

        /// <summary>
        /// The one list handed to listeners as the previous global cells; refilled by
        /// RememberCellSet.
        /// </summary>
        private List<Cell> _rememberedCells = new List<Cell>();

        /// <summary>
        /// The rotated branch matches RotateSnap without notifying. The unrotated branch translates
        /// the local cells straight by Cell.
        /// </summary>
        private void RenewGlobalOccupiedCells()
        {
            if (Rotation != 0)
            {
                _localOccupiedCells.RotatedAroundCopyTo(0, 0, Rotation*Math.PI/180, _globalOccupiedCells);
                var cell = _globalOccupiedCells.GetTopLeftCell();
                _globalOccupiedCells.Translate(Cell.X - cell.X, Cell.Y - cell.Y, Cell.Z - cell.Z);
            }
            else
            {
                _localOccupiedCells.TranslatedCopyTo(Cell.X, Cell.Y, _globalOccupiedCells, Cell.Z);
            }
        }

        #region implementation of IGameEntityModule

        private GameEntity _owner;

        public GameEntity Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        #endregion

        public IEnumerable<Cell> ToGlobal(IEnumerable<Cell> cells)
        {
            return cells.Select(ToGlobal);
        }

        /// <summary>
        /// Pure offset by Cell; Rotation is not applied.
        /// </summary>
        public Cell ToGlobal(Cell cell)
        {
            return Cell.GetCell(Cell.X + cell.X, Cell.Y + cell.Y, Cell.Z + cell.Z);
        }

        public IEnumerable<Cell> ToLocal(IEnumerable<Cell> cells)
        {
            return cells.Select(ToLocal);
        }

        public Cell ToLocal(Cell cell)
        {
            return Cell.GetCell(cell.X - Cell.X, cell.Y - Cell.Y, cell.Z - Cell.Z);
        }

        /// <summary>
        /// Both bounds are global already, so they are compared directly; positive sorts this
        /// module after other. The ordering rules are the same as in SimpleSpatialModule.
        /// </summary>
        public int CompareRenderOrder(ISpatialModule other)
        {
            var bounds = _globalOccupiedCells.Bounds;
            var otherBounds = other.OccupiedCells.Bounds;
            if ((bounds.X >= otherBounds.X2 && bounds.Y2 > otherBounds.Y) ||
                (bounds.Y >= otherBounds.Y2 && bounds.X2 > otherBounds.X))
                return 1;
            if ((otherBounds.X >= bounds.X2 && otherBounds.Y2 > bounds.Y) ||
                (otherBounds.Y >= bounds.Y2 && otherBounds.X2 > bounds.X))
                return -1;
            return (Math.Pow(bounds.X2, 2) + Math.Pow(bounds.Y2, 2)).CompareTo(Math.Pow(otherBounds.X2, 2) + Math.Pow(otherBounds.Y2, 2));
        }
    }
}
