using System;
using System.Collections;
using System.Collections.Generic;

namespace GalsaNia.Core.Game
{
	/// <summary>
	/// A set of cells, kept in the order they were added; adding a cell twice keeps one. Used for
	/// the footprint of an entity, local (relative to its anchor) or global (on the map).
	/// </summary>
	public class CellSet : IEnumerable<Cell>
	{
		private readonly List<Cell> _cells = new List<Cell>();
		private readonly HashSet<Cell> _lookup = new HashSet<Cell>();
		private Rectangle2D _bounds;

		public CellSet()
		{
		}

		/// <summary>
		/// The block of width x height cells from (x, y) on each of the depth levels from z. A
		/// zero width or height gives an empty set.
		/// </summary>
		public CellSet(int x, int y, int width, int height, int z, int depth)
		{
			Add(x, y, width, height, z, depth);
		}

		public int Count
		{
			get { return _cells.Count; }
		}

		/// <summary>
		/// The smallest block holding every cell: X and Y the lowest column and row, Width and
		/// Height the number of columns and rows spanned, Z the lowest level and Depth the number of
		/// levels. An empty set has all zeros. Each call returns a new rectangle.
		/// </summary>
		public Rectangle2D Bounds
		{
			get
			{
				if (_bounds == null)
					_bounds = CalcBounds();
				return new Rectangle2D(_bounds.X, _bounds.Y, _bounds.Width, _bounds.Height, _bounds.Z, _bounds.Depth);
			}
		}

		public void Add(Cell cell)
		{
			if (_lookup.Add(cell))
			{
				_cells.Add(cell);
				_bounds = null;
			}
		}

		public void Add(int x, int y)
		{
			Add(Cell.GetCell(x, y));
		}

		public void Add(int x, int y, int width, int height, int z, int depth)
		{
			for (int level = z; level < z + depth; level++)
			{
				for (int row = y; row < y + height; row++)
				{
					for (int column = x; column < x + width; column++)
					{
						Add(Cell.GetCell(column, row, level));
					}
				}
			}
		}

		public bool Contains(Cell cell)
		{
			return _lookup.Contains(cell);
		}

		public void Clear()
		{
			_cells.Clear();
			_lookup.Clear();
			_bounds = null;
		}

		public CellSet Clone()
		{
			var copy = new CellSet();
			foreach (var cell in _cells)
				copy.Add(cell);
			return copy;
		}

		/// <summary>
		/// The cell at the lowest column, row and level of the bounds; it need not belong to the
		/// set (an L shape's corner). An empty set gives (0, 0, 0).
		/// </summary>
		public Cell GetTopLeftCell()
		{
			var bounds = Bounds;
			return Cell.GetCell(bounds.X, bounds.Y, bounds.Z);
		}

		/// <summary>
		/// The mean column and row of the cells; an empty set gives 0, 0.
		/// </summary>
		public void CalcBarycenter(out float x, out float y)
		{
			x = 0;
			y = 0;
			if (_cells.Count == 0)
				return;
			foreach (var cell in _cells)
			{
				x += cell.X;
				y += cell.Y;
			}
			x /= _cells.Count;
			y /= _cells.Count;
		}

		/// <summary>
		/// The cell nearest to the point; of equally near cells the one added first. Null for an
		/// empty set.
		/// </summary>
		public Cell GetClosest(float x, float y, float z)
		{
			Cell closest = null;
			float closestDistance = float.MaxValue;
			foreach (var cell in _cells)
			{
				float dx = cell.X - x;
				float dy = cell.Y - y;
				float dz = cell.Z - z;
				float distance = dx * dx + dy * dy + dz * dz;
				if (distance < closestDistance)
				{
					closest = cell;
					closestDistance = distance;
				}
			}
			return closest;
		}

		/// <summary>
		/// A grid over the bounds holding value at the set's cells and the default elsewhere.
		/// </summary>
		public Array2D<T> ToArray<T>(T value)
		{
			var bounds = Bounds;
			var array = new Array2D<T>(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			foreach (var cell in _cells)
				array.set(cell.X, cell.Y, value);
			return array;
		}

		public void Translate(int dx, int dy, int dz)
		{
			var moved = new List<Cell>(_cells);
			Clear();
			foreach (var cell in moved)
				Add(Cell.GetCell(cell.X + dx, cell.Y + dy, cell.Z + dz));
		}

		/// <summary>
		/// Replaces the content of target with this set's cells shifted by dx, dy and dz.
		/// </summary>
		public void TranslatedCopyTo(int dx, int dy, CellSet target, int dz = 0)
		{
			target.Clear();
			foreach (var cell in _cells)
				target.Add(Cell.GetCell(cell.X + dx, cell.Y + dy, cell.Z + dz));
		}

		/// <summary>
		/// Turns every cell by angle (radians) around the point (centerX, centerY) on its own level
		/// and rounds it to the nearest cell. Quarter turns keep the shape exactly; two cells that
		/// round to one cell leave one.
		/// </summary>
		public void RotateAround(float centerX, float centerY, double angle)
		{
			var turned = new List<Cell>(_cells);
			Clear();
			foreach (var cell in turned)
				Add(Rotate(cell, centerX, centerY, angle));
		}

		/// <summary>
		/// Replaces the content of target with this set's cells turned as RotateAround turns them;
		/// this set stays as it is.
		/// </summary>
		public void RotatedAroundCopyTo(float centerX, float centerY, double angle, CellSet target)
		{
			target.Clear();
			foreach (var cell in _cells)
				target.Add(Rotate(cell, centerX, centerY, angle));
		}

		/// <summary>
		/// The cells outside the set that touch one of its cells on a side, on the same level; with
		/// includeDiagonals also those touching at a corner. In the order of the cells they touch.
		/// </summary>
		public IEnumerable<Cell> GetBorderingCells(bool includeDiagonals)
		{
			var result = new List<Cell>();
			var seen = new HashSet<Cell>();
			foreach (var cell in _cells)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					for (int dx = -1; dx <= 1; dx++)
					{
						if (dx == 0 && dy == 0)
							continue;
						if (!includeDiagonals && dx != 0 && dy != 0)
							continue;
						var neighbour = Cell.GetCell(cell.X + dx, cell.Y + dy, cell.Z);
						if (!_lookup.Contains(neighbour) && seen.Add(neighbour))
							result.Add(neighbour);
					}
				}
			}
			return result;
		}

		public IEnumerator<Cell> GetEnumerator()
		{
			return _cells.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private static Cell Rotate(Cell cell, float centerX, float centerY, double angle)
		{
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			double x = cell.X - centerX;
			double y = cell.Y - centerY;
			int newX = (int)Math.Round(centerX + x * cos - y * sin);
			int newY = (int)Math.Round(centerY + x * sin + y * cos);
			return Cell.GetCell(newX, newY, cell.Z);
		}

		private Rectangle2D CalcBounds()
		{
			if (_cells.Count == 0)
				return new Rectangle2D(0, 0, 0, 0, 0, 0);
			int minX = int.MaxValue, minY = int.MaxValue, minZ = int.MaxValue;
			int maxX = int.MinValue, maxY = int.MinValue, maxZ = int.MinValue;
			foreach (var cell in _cells)
			{
				minX = Math.Min(minX, cell.X);
				minY = Math.Min(minY, cell.Y);
				minZ = Math.Min(minZ, cell.Z);
				maxX = Math.Max(maxX, cell.X);
				maxY = Math.Max(maxY, cell.Y);
				maxZ = Math.Max(maxZ, cell.Z);
			}
			return new Rectangle2D(minX, minY, maxX - minX + 1, maxY - minY + 1, minZ, maxZ - minZ + 1);
		}
	}
}
