/*
 * Axis-aligned box with an integer corner and byte extents, whose far corner X2/Y2/Z2 is
 * recomputed on each read. Contains compares both corners inclusively. Intersects and HasContact
 * look only at the X and Z faces, and HasContact also requires equal Y. Equals compares all six
 * values, while SamePlace compares only the corner.
 */
using System;

namespace GalsaNia.LevelGenerator
{
	public class Cuboid
	{
		public int X { get; set; }

		public int Y { get; set; }

		public int Z { get; set; }

		/// <summary>
		/// Far X edge, derived from X and XExpand: X=3 with XExpand=2 gives 5. Because XExpand is a
		/// byte, X2 is at most X+255.
		/// </summary>
		public int X2
		{
			get
			{
				return X + XExpand;
			}
		}

		public int Y2
		{
			get
			{
				return Y + YExpand;
			}
		}

		public int Z2
		{
			get
			{
				return Z + ZExpand;
			}
		}

		public Byte XExpand { get; set; }

		public Byte YExpand { get; set; }

		public Byte ZExpand { get; set; }

		public Cuboid(int x, int y, int z, Byte xExpand, Byte yExpand, Byte zExpand)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
			this.XExpand = xExpand;
			this.YExpand = yExpand;
			this.ZExpand = zExpand;
		}

		public Cuboid(Cuboid cuboid)
		{
			this.X = cuboid.X;
			this.Y = cuboid.Y;
			this.Z = cuboid.Z;
			this.XExpand = cuboid.XExpand;
			this.YExpand = cuboid.YExpand;
			this.ZExpand = cuboid.ZExpand;
		}

		public Cuboid Translated(int x, int y, int z)
		{
			return new Cuboid(this.X+x, this.Y+y, this.Z+z, this.XExpand, this.YExpand, this.ZExpand);
		}

		public override string ToString()
		{
			return string.Format("[{0} {1} {2}] {3}×{4}×{5}", this.X, this.Y, this.Z, this.XExpand, this.YExpand, this.ZExpand);
		}

		/// <summary>
		/// Inclusive on both corners, so a cuboid contains itself. With ignoreY the vertical check
		/// is skipped and only the X–Z footprint counts.
		/// </summary>
		public bool Contains(Cuboid cuboid, bool ignoreY = false)
		{
			if (this.X <= cuboid.X && this.X2 >= cuboid.X2)
			{
				if (ignoreY || (this.Y <= cuboid.Y && this.Y2 >= cuboid.Y2))
				{
					return this.Z <= cuboid.Z && this.Z2 >= cuboid.Z2;
				}
			}
			return false;
		}

		/// <summary>
		/// Strict comparisons mean boxes that only share a face do not intersect: X spans 0–2 and
		/// 2–4 give 0&lt;4 but 2&gt;2 fails. Y is never compared.
		/// </summary>
		public bool Intersects(Cuboid other)
		{
			return ((this.X < other.X2 && this.X2 > other.X) || (other.X < this.X2 && other.X2 > this.X)) &&
				((this.Z < other.Z2 && this.Z2 > other.Z) || (other.Z < this.Z2 && other.Z2 > this.Z));
		}

		/// <summary>
		/// True when an X face or a Z face coincides and the other axis overlaps inclusively, with
		/// both boxes at the same Y.
		/// </summary>
		public bool HasContact(Cuboid other)
		{
			return (
				((this.X == other.X2 || this.X2 == other.X) && (this.Z <= other.Z2 && this.Z2 >= other.Z || other.Z <= this.Z2 && other.Z2 >= this.Z))
				|| ((this.X <= other.X2 && this.X2 >= other.X || other.X <= this.X2 && other.X2 >= this.X) &&(this.Z == other.Z2 || this.Z2 == other.Z))) 
				&& this.Y == other.Y;
		}

		internal bool SamePlace(Cuboid cuboid)
		{
			return this.X == cuboid.X && this.Y == cuboid.Y && this.Z == cuboid.Z;
		}

		public override bool Equals(object obj)
		{
			Cuboid other = obj as Cuboid;
			if (other == null)
				return false;

			return this.X == other.X &&
				this.Y == other.Y &&
				this.Z == other.Z &&
				this.XExpand == other.XExpand &&
				this.YExpand == other.YExpand &&
				this.ZExpand == other.ZExpand;
		}

		public override int GetHashCode()
		{
			return this.XExpand << 14 + this.YExpand << 12 + this.ZExpand << 10 + this.X << 8 + this.Y << 4 + this.Z;
		}
	}
}
