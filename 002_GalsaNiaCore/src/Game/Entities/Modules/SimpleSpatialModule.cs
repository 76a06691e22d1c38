/*
 * Tracks a one-anchor position: an integer Cell plus fractional offsets per axis, recombined by X,
 * Y and Z. Move accumulates offsets and re-anchors through AdjustCellAndLocalOffset. MoveTo(Cell),
 * Init and Reset set the anchor directly. Listeners implementing ISpatialStateListener on the
 * owner are told only when the anchor cell actually changes, and StateRevision rises by one per
 * notice so readers can detect staleness. OccupiedCells returns the local cell set untranslated by
 * Cell, and the rotation methods have empty bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// Provides 1x1 Spatial state for Game Entity (taking only single cell)
    /// It has Cell property to see where the cell has been moved
    /// </summary>
    public class SimpleSpatialModule : ISpatialModule
    {
        public static int InstanceCount;

        /// <summary>
        /// Starts at Cell.Empty with no rotation and unit scale.
        /// </summary>
        public SimpleSpatialModule(GameEntity owner)
        {
            Owner = owner;
            Cell = Cell.Empty;
            InstanceCount++;
            Rotation = 0.0f;
            Scale = 1.0f;

        }

        ~SimpleSpatialModule()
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
        public float Rotation { get; set; }
        public float Scale { get; set; }

        public Cell CenterCell
        {
            get { return Cell; }
        }

        /// <summary>
        /// Offsets are left as they were, so X becomes cell.X plus the previous fractional offset.
        /// </summary>
        public void MoveTo(Cell cell)
        {
            if (cell == Cell)
                return;

            var old = Cell;
            Cell = cell;
            OnMoved(old, Cell, _localCells);
        }


        /// <summary>
        /// Goes through Reset with the current local cells, so listeners hear of it only if the
        /// anchor cell changes.
        /// </summary>
        public void MoveTo(float x, float y, float z = 0.0f)
        {
            Reset(x, y, _localCells, z);
        }

        /// <summary>
        /// Example: Cell.X 2 with offset 0.7 and dx 0.5 gives 3.2, re-anchored to cell 3 with
        /// offset 0.2, and OnMoved fires. Offset 0.2 with dx -0.5 gives 1.7, so the anchor becomes
        /// 1 with offset 0.7.
        /// </summary>
        public void Move(float dx, float dy, float dz = 0.0f)
        {
            var old = Cell;
            _localOffsetX += dx;
            _localOffsetY += dy;
            _localOffsetZ += dz;

            if (AdjustCellAndLocalOffset())
            {
                OnMoved(old, Cell, _localCells);
            }
        }

        private bool AdjustCellAndLocalOffset()
        {
            var ret = false;
            var finalX = Cell.X+_localOffsetX;
            var finalY = Cell.Y+_localOffsetY;
            var finalZ = Cell.Z+_localOffsetZ;
            var newCellX = (int)Math.Floor(finalX);
            var newCellY = (int) Math.Floor(finalY);
            var newCellZ = (int)Math.Floor(finalZ);
            
            // An offset is rewritten only on an axis whose cell changes; on the other axes final
            // minus Cell already lies in [0,1), so the accumulated offset stays valid.
            if(newCellX != Cell.X)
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
        /// Always calls OnMoved, but OnMoved returns early when the anchor is unchanged, so
        /// initialising at the same cell sends no notice even if the local cells changed.
        /// </summary>
        public void Init(float x, float y, CellSet localOccupiedCells, float z)
        {
            var old = Cell;
            var newCellX = (int) Math.Floor(x);
            var newCellY = (int) Math.Floor(y);
            var newCellZ = (int) Math.Floor(z);
            Cell = Cell.GetCell(newCellX, newCellY, newCellZ);
            _localOffsetX = x - newCellX;
            _localOffsetY = y - newCellY;
            _localOffsetZ = z - newCellZ;
            _localCells = localOccupiedCells;
            OnMoved(old, Cell, _localCells);
        }

        /// <summary>
        /// The anchor comparison is taken before offsets and local cells are replaced. Replacing
        /// local cells alone sends no notice.
        /// </summary>
        public void Reset(float x, float y, CellSet localOccupiedCells, float z = 0.0f)
        {
            var old = Cell;
            var newCellX = (int)Math.Floor(x);
            var newCellY = (int)Math.Floor(y);
            var newCellZ = (int)Math.Floor(z);
            Cell = Cell.GetCell(newCellX, newCellY, newCellZ);
            var isMoved = Cell != old;
            _localOffsetX = x - newCellX;
            _localOffsetY = y - newCellY;
            _localOffsetZ = z - newCellZ;
            _localCells = localOccupiedCells;
            if (isMoved)
                OnMoved(old, Cell, _localCells);
        }

        private void OnDeformed(IEnumerable<Cell> oldOccupiedCells)
        {
            StateRevision++;

            foreach (var module in Owner.GetModules<ISpatialStateListener>())
                module.OnDeformed(oldOccupiedCells);
        }

        /// <summary>
        /// Same-cell calls are dropped, so StateRevision counts only real anchor changes.
        /// </summary>
        private void OnMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
        {
            if (old == @new)
                return;

            StateRevision++;

            foreach (var module in Owner.GetModules<ISpatialStateListener>())
                module.OnSpatialMoved(old, @new, oldOccupiedCells);
        }


        private void OnRotated(IEnumerable<Cell> oldOccupiedCells)
        {
            StateRevision++;

            foreach (var module in Owner.GetModules<ISpatialStateListener>())
                module.OnSpatialRotated(oldOccupiedCells);
        }

        public void RotateAround(float centerX, float centerY, float rotation)
        {
        }

        public void RotateSnap()
        {
        }

        #endregion

        public CellSet LocalCells
        {
            get
            {
                return _localCells;
            }
        }

        /// <summary>
        /// Tests the local cell set directly, without adding Cell.
        /// </summary>
        public bool Occupies(Cell cell)
        {
            return _localCells.Contains(cell);
        }

        private float _localOffsetX;
        private float _localOffsetY;
        private float _localOffsetZ;
        private CellSet _localCells = new CellSet(0,0,0,0,0,1);

        #region implementation of ISpatialModule

        /// <summary>
        /// The same set as LocalCells, not offset by Cell.
        /// </summary>
        public CellSet OccupiedCells
        {
            get { return _localCells;}
        }

        #endregion

        #region implementation of IGameEntityModule
        private GameEntity _owner;
        public GameEntity Owner { get{return _owner;} set{_owner = value;} }
        #endregion

        public IEnumerable<Cell> ToGlobal(IEnumerable<Cell> cells)
        {
            return cells.Select(ToGlobal);
        }

        /// <summary>
        /// Example: with Cell (5,5,0), local (1,2,0) maps to (6,7,0); ToLocal inverts it.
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
        /// Drawing-order comparer where a positive result sorts this module after other. This
        /// module's bounds are shifted by its anchor. The other's bounds are shifted by its anchor
        /// only when it is also a SimpleSpatialModule, otherwise by zero. Example: this X 4..6 and
        /// other X 0..2, both Y 0..1: bx 4 &gt;= ox2 2 and by2 1 &gt; oy 0, so the result is 1.
        /// </summary>
        public int CompareRenderOrder(ISpatialModule other)
        {
            var bounds = OccupiedCells.Bounds;
            var otherBounds = other.OccupiedCells.Bounds;
            var otherSimple = other as SimpleSpatialModule;
            var otherCellX = otherSimple != null ? otherSimple.Cell.X : 0;
            var otherCellY = otherSimple != null ? otherSimple.Cell.Y : 0;
            var bx = bounds.X + Cell.X;
            var by = bounds.Y + Cell.Y;
            var bx2 = bounds.X2 + Cell.X;
            var by2 = bounds.Y2 + Cell.Y;
            var ox = otherBounds.X + otherCellX;
            var oy = otherBounds.Y + otherCellY;
            var ox2 = otherBounds.X2 + otherCellX;
            var oy2 = otherBounds.Y2 + otherCellY;
            if ((bx >= ox2 && by2 > oy) ||
                (by >= oy2 && bx2 > ox))
                return 1;
            if ((ox >= bx2 && oy2 > by) ||
                (oy >= by2 && ox2 > bx))
                return -1;
            // Fallback compares squared distances of the two far corners (X2,Y2) from the origin,
            // so (3,4) and (5,0) both give 25 and compare equal.
            return (Math.Pow(bx2, 2) + Math.Pow(by2, 2)).CompareTo(Math.Pow(ox2, 2) + Math.Pow(oy2, 2));
        }
    }
}
