namespace GalsaNia.Core.Game
{
	/// <summary>
	/// Grid of values over the cells left..right-1 and top..bottom-1 (right and bottom lie one past
	/// the last column and row). get and set take map coordinates; localGet takes the position
	/// inside the grid, (0, 0) being the element at (left, top). Reads outside the grid give the
	/// default value, writes outside it throw.
	/// </summary>
	public class Array2D<T>
	{
		private readonly T[,] _values;
		private readonly int _left;
		private readonly int _top;

		public Array2D(int left, int top, int width, int height)
		{
			_left = left;
			_top = top;
			_values = new T[width, height];
		}

		public int left
		{
			get { return _left; }
		}

		public int top
		{
			get { return _top; }
		}

		public int right
		{
			get { return _left + Columns; }
		}

		public int bottom
		{
			get { return _top + Rows; }
		}

		private int Columns
		{
			get { return _values.GetLength(0); }
		}

		private int Rows
		{
			get { return _values.GetLength(1); }
		}

		public T get(int x, int y)
		{
			return get(x, y, default(T));
		}

		public T get(int x, int y, T outside)
		{
			return localGet(x - _left, y - _top, outside);
		}

		public T localGet(int x, int y)
		{
			return localGet(x, y, default(T));
		}

		private T localGet(int x, int y, T outside)
		{
			if (x < 0 || y < 0 || x >= Columns || y >= Rows)
				return outside;
			return _values[x, y];
		}

		public void set(int x, int y, T value)
		{
			_values[x - _left, y - _top] = value;
		}

		/// <summary>
		/// A copy of the given block; its cells outside this grid hold the default value.
		/// </summary>
		public Array2D<T> clipped(int x, int y, int clipWidth, int clipHeight)
		{
			var result = new Array2D<T>(x, y, clipWidth, clipHeight);
			for (int cellX = x; cellX < x + clipWidth; cellX++)
			{
				for (int cellY = y; cellY < y + clipHeight; cellY++)
				{
					result._values[cellX - x, cellY - y] = get(cellX, cellY);
				}
			}
			return result;
		}

		public Array2D<T> clone()
		{
			return clipped(_left, _top, Columns, Rows);
		}
	}
}
