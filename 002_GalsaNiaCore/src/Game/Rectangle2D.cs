namespace GalsaNia.Core.Game
{
	/// <summary>
	/// Axis-aligned block of cells: X and Y the top-left corner, Width and Height the extent, so
	/// X2 and Y2 lie one past the last column and row. Z is the height level the block sits on and
	/// Depth the number of levels it spans.
	/// </summary>
	public class Rectangle2D
	{
		public Rectangle2D()
			: this(0, 0, 0, 0)
		{
		}

		public Rectangle2D(int x, int y, int width, int height, int z = 0, int depth = 1)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
			Z = z;
			Depth = depth;
		}

		public int X { get; set; }
		public int Y { get; set; }
		public int Z { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int Depth { get; set; }

		public int X2
		{
			get { return X + Width; }
		}

		public int Y2
		{
			get { return Y + Height; }
		}

		public void Reset(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public bool Contains(int x, int y)
		{
			return x >= X && x < X2 && y >= Y && y < Y2;
		}

		public bool Contains(int x, int y, int z)
		{
			return Contains(x, y) && z >= Z && z < Z + Depth;
		}

		/// <summary>
		/// True when the two blocks share at least one column and row; levels are not compared.
		/// </summary>
		public bool Intersects(Rectangle2D other)
		{
			return X < other.X2 && other.X < X2 && Y < other.Y2 && other.Y < Y2;
		}
	}
}
