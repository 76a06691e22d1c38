using System;
using System.Collections.Generic;

namespace GalsaNia.Core.Game
{
	/// <summary>
	/// One grid position: X and Y on the map, Z the height level. GetCell hands out one shared
	/// instance per coordinate triple, so cells compare by reference and can key hash sets.
	/// Empty is a separate instance at (0, 0, 0) that GetCell never returns: the position of a
	/// spatial module before it is placed.
	/// </summary>
	public class Cell
	{
		private static readonly Dictionary<Key, Cell> _cells = new Dictionary<Key, Cell>();
		private static readonly object _sync = new object();

		public static readonly Cell Empty = new Cell(0, 0, 0);

		private readonly int _x;
		private readonly int _y;
		private readonly int _z;

		private Cell(int x, int y, int z)
		{
			_x = x;
			_y = y;
			_z = z;
		}

		public int X
		{
			get { return _x; }
		}

		public int Y
		{
			get { return _y; }
		}

		public int Z
		{
			get { return _z; }
		}

		public static Cell GetCell(int x, int y)
		{
			return GetCell(x, y, 0);
		}

		public static Cell GetCell(int x, int y, int z)
		{
			var key = new Key(x, y, z);
			lock (_sync)
			{
				Cell cell;
				if (!_cells.TryGetValue(key, out cell))
				{
					cell = new Cell(x, y, z);
					_cells.Add(key, cell);
				}
				return cell;
			}
		}

		/// <summary>
		/// The cell dx columns, dy rows and dz levels away.
		/// </summary>
		public Cell Translated(int dx, int dy, int dz)
		{
			return GetCell(X + dx, Y + dy, Z + dz);
		}

		/// <summary>
		/// Distance on the map plane; the height level is not counted.
		/// </summary>
		public float Distance(Cell other)
		{
			float dx = other.X - X;
			float dy = other.Y - Y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public override string ToString()
		{
			return "(" + X + ", " + Y + ", " + Z + ")";
		}

		private struct Key : IEquatable<Key>
		{
			private readonly int _x;
			private readonly int _y;
			private readonly int _z;

			public Key(int x, int y, int z)
			{
				_x = x;
				_y = y;
				_z = z;
			}

			public bool Equals(Key other)
			{
				return _x == other._x && _y == other._y && _z == other._z;
			}

			public override bool Equals(object obj)
			{
				return obj is Key && Equals((Key)obj);
			}

			public override int GetHashCode()
			{
				unchecked
				{
					return (_x * 397 ^ _y) * 397 ^ _z;
				}
			}
		}
	}
}
