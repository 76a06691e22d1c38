/*
 * Models one cell of a grid navigation mesh: an x/z column, a height _y in half units, an optional
 * slope, two blocking flags and links to the four adjacent cells. The nested binary formatter
 * produces cells without links. FindNeighbours and CheckBlockedByHeight then take an x→z→list
 * lookup of all cells to link and block them, and Offset clears the links again. The links feed
 * Neighbours and CorrectGoto's corridor steering, and the flags decide which cells CreateColliders
 * turns into mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Terrain.Messages;
using UnityEngine;

namespace GalsaNia.Quatatia.Terrain.Navigation {
	/// <summary>
	///     1 unit wide square in the navigation mesh.
	///     has an optional slope to move diagonally.
	/// </summary>
	public class NavigationNode {
	
		/// <summary>
		/// _x and _z index the grid column; _y is a height in half units, because GetHeight and the
		/// collider code divide it by 2.
		/// </summary>
		protected short _x;
		protected short _y;
		protected short _z;
		/// <summary>
		/// Rise across the cell along x and along z, in the same half units as _y; both zero means
		/// a flat cell.
		/// </summary>
		protected sbyte _slopeX;
		protected sbyte _slopeZ;
		/// <summary>
		/// _blocked comes from CheckBlockedByHeight or from saved data. _blockedExternal comes only
		/// from SetAccessible and is not serialized, so loaded cells start out accessible.
		/// </summary>
		protected bool _blocked;
		protected bool _blockedExternal;

		protected short _repells;

		public int weight;
		
		protected NavigationNodeType _type;
		protected SpawnPoint _spawnPoint;

		private NavigationNode _left;
		private NavigationNode _right;
		private NavigationNode _fwd;
		private NavigationNode _bwd;
		
		private readonly IMessageBus _messageBus;
		
		/// <summary>
		/// Only UpdateCenter writes this, and it runs from Offset and from both formatter methods;
		/// the constructor alone leaves it at zero.
		/// </summary>
		private Vector3 _center;

		protected NavigationNode() {
			_messageBus = ServiceLocator.Instance == null ? null : ServiceLocator.Instance.GetService<IMessageBus>();
		}

		#region Public properties
		public Vector3 Slope { get { return new Vector3(_slopeX, 0.0f, _slopeZ); } }

		public bool IsSlope { get { return _slopeX != 0 || _slopeZ != 0; } }

		public short RepellFlags {
			get { return _repells; }
			set { _repells = value; }
		}

		public NavigationNode Left { get { return _left; } }

		public NavigationNode Right { get { return _right; } }

		public NavigationNode Fwd { get { return _fwd; } }

		public NavigationNode Bwd { get { return _bwd; } }
		#endregion

		#region Public methods
		/// <summary>
		/// Scans each adjacent column of nodes (keyed by x, then z; a column may hold several
		/// heights) and links the first cell that IsNeighbour accepts. If none is accepted, the old
		/// link stays, so moved cells must go through Offset, which clears the links, before they
		/// are re-linked.
		/// </summary>
		public void FindNeighbours(Dictionary<int, Dictionary<int, List<NavigationNode>>> nodes) {

			if (nodes.ContainsKey((short) (_x - 1)) && nodes[(short) (_x - 1)].ContainsKey(_z)) {
				foreach (var each in nodes[(short) (_x - 1)][_z]) {
					if (IsNeighbour(each, NeighbourDirection.left)) {
						_left = each;
						break;
					}
				}
			}

			if (nodes.ContainsKey((short) (_x + 1)) && nodes[(short) (_x + 1)].ContainsKey(_z)) {
				foreach (var each in nodes[(short) (_x + 1)][_z]) {
					if (IsNeighbour(each, NeighbourDirection.right)) {
						_right = each;
						break;
					}
				}
			}

			if (nodes.ContainsKey(_x) && nodes[_x].ContainsKey((short) (_z + 1))) {
				foreach (var each in nodes[_x][(short) (_z + 1)]) {
					if (IsNeighbour(each, NeighbourDirection.forward)) {
						_fwd = each;
						break;
					}
				}
			}

			if (nodes.ContainsKey(_x) && nodes[_x].ContainsKey((short) (_z - 1))) {
				foreach (var each in nodes[_x][(short) (_z - 1)]) {
					if (IsNeighbour(each, NeighbourDirection.backward)) {
						_bwd = each;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Accepts an unblocked candidate whose facing edge meets this cell's edge in height (or,
		/// when the cross slopes differ, whose corner height matches), and whose cross slope equals
		/// this one or sums with it to ±1. Example for left: this cell is flat at _y=4, and a
		/// candidate at _y=2 with _slopeX=2 reaches 4 at its right edge, so it links.
		/// </summary>
		private bool IsNeighbour(NavigationNode toTest, NeighbourDirection direction) {
			var isNeighbour = false;

			switch (direction) {
				case NeighbourDirection.left:
					isNeighbour = !toTest._blocked && (toTest._y + toTest._slopeX == _y || _slopeZ != toTest._slopeZ && (toTest._y + toTest._slopeZ == _y || toTest._y == _y + _slopeZ)) && (toTest._slopeZ == _slopeZ || Math.Abs(toTest._slopeZ + _slopeZ) == 1);
					break;
				case NeighbourDirection.right:
					isNeighbour = !toTest._blocked && (toTest._y == _y + _slopeX || _slopeZ != toTest._slopeZ && (toTest._y + toTest._slopeZ == _y || toTest._y == _y + _slopeZ)) && (toTest._slopeZ == _slopeZ || Math.Abs(toTest._slopeZ + _slopeZ) == 1);
					break;
				case NeighbourDirection.forward:
					isNeighbour = !toTest._blocked && (toTest._y == _y + _slopeZ || _slopeX != toTest._slopeX && (toTest._y == _y + _slopeX || toTest._y + toTest._slopeX == _y)) && (toTest._slopeX == _slopeX || Math.Abs(toTest._slopeX + _slopeX) == 1);
					break;
				case NeighbourDirection.backward:
					isNeighbour = !toTest._blocked && (toTest._y + toTest._slopeZ == _y || _slopeX != toTest._slopeX && (toTest._y == _y + _slopeX || toTest._y + toTest._slopeX == _y)) && (toTest._slopeX == _slopeX || Math.Abs(toTest._slopeX + _slopeX) == 1);
					break;
			}

			return isNeighbour;
		}

		/// <summary>
		/// Depth-first flood over Neighbours into the shared nodes list that skips blocked cells;
		/// recursive calls always pass onlyWalkable true. iteration is the depth, and expansion
		/// stops at radius - 1. For example, radius 3 from iteration 0 adds the start cell and its
		/// neighbours but does not expand the neighbours. Returns nodes when this cell was newly
		/// added, otherwise null.
		/// </summary>
		public List<NavigationNode> GetCellsAroundMe(int radius, List<NavigationNode> nodes, int iteration, bool onlyWalkable = true) {
			if (onlyWalkable && Blocked) return null;

			if (!nodes.Contains(this)) {
				nodes.Add(this);
				iteration += 1;
				if (iteration < radius - 1) {
					foreach (var neighbour in Neighbours) {
						neighbour.GetCellsAroundMe(radius, nodes, iteration);
					}
				}
				return nodes;
			}
			return null;
		}

		/// <summary>
		/// Shifts the cell by whole grid units and drops all links, because the old neighbours may
		/// no longer be adjacent; FindNeighbours has to run again.
		/// </summary>
		public void Offset(short x, short y, short z) {
			_x += x;
			_y += y;
			_z += z;

			_fwd = null;
			_bwd = null;
			_left = null;
			_right = null;
			UpdateCenter();
		}

		/// <summary>
		/// Blocks this cell when another cell in its column lies within the 4 half units above it.
		/// Example: flat cells at _y=0 and _y=3 block only the lower one, and at _y=4 neither is
		/// blocked. Nothing here clears the flag.
		/// </summary>
		public void CheckBlockedByHeight(Dictionary<int, Dictionary<int, List<NavigationNode>>> nodes) {
			var overlaps = nodes[_x][_z].Any(each => !each.Equals(this) && each.Top > Bottom && each.Bottom < Top + 4);
			if (overlaps) _blocked = true;
		}

		private int Top { get { return _y + Math.Max(0, _slopeX + _slopeZ); } }

		private int Bottom { get { return _y + Math.Min(_slopeX + _slopeZ, 0); } }
		
		public Vector3 Center { get { return _center; } }

		private void UpdateCenter() { _center = new Vector3(_x + 0.5f, GetHeight(new Vector3(0.5f, 0, 0.5f)), _z + 0.5f); }

		public short Y { get { return _y; } }
		public short X { get { return _x; } }
		public short Z { get { return _z; } }

		public NavigationNodeType Type { get { return _type; } }
		public SpawnPoint SpawnPoint { get { return _spawnPoint; } }
		#endregion

		#region Private methods
		private static readonly Quaternion
			PositiveQuaterRotation = Quaternion.Euler(0, 90, 0),
			NegativeQuaterRotation = Quaternion.Euler(0, -90, 0);

		/// <summary>
		/// _corrections is static scratch space shared by all cells. CorrectGoto fills and reads
		/// all of it before recursing, so the recursive call can reuse it.
		/// </summary>
		private static readonly Vector3[] 
			_edges = {
				Vector3.right,
				Vector3.back,
				Vector3.left, 
				Vector3.forward
			},
			_corrections = new Vector3[4];

		/// <summary>
		/// Returns the shift along one edge direction that pulls the target back to within
		/// corridor/2 of this cell's centre, or zero if it is already inside or on the far side.
		/// Example: cell (0,0), corridor 0.5, target (0.9,0,0.5), edge +x, no neighbour: the
		/// projection 0.4 exceeds 0.25, so the result is (-0.15,0,0).
		/// </summary>
		private Vector3 GetNextCorrectionXz(Vector3 to, float corridor, Vector3 edge) {
			edge = Round(edge);

			var localTo = GetLocal(to);

			var adjustedLocal = localTo - new Vector3(0.5f, 0f, 0.5f);
			var projected = Vector3.Project(adjustedLocal, edge);
			if (projected.sqrMagnitude <= corridor * corridor / 4f) return Vector3.zero;

			if (Vector3.Dot(edge, projected) <= 0) return Vector3.zero;

			var edgePoint = new Vector3(Math.Sign(edge.x) * corridor / 2f, 0, Math.Sign(edge.z) * corridor / 2f);

			var neighbour = GetNeighbour(edge);

			var toMoveRight = edgePoint - projected;
			var toMoveLeft = Vector3.zero;
			// An unblocked cell across this edge removes the pull-back. Instead, only that cell's
			// side edges with no further cell are checked, which keeps the target off the walls
			// beside it. Those inner calls go no deeper, because their own side neighbour is null.
			if (neighbour != null && !neighbour.Blocked) {
				toMoveRight = Vector3.zero;
				var edgeR = Round(PositiveQuaterRotation * edge);
				var edgeL = Round(NegativeQuaterRotation *  edge);
				if (neighbour.GetNeighbour(edgeR) == null) toMoveLeft += neighbour.GetNextCorrectionXz(to, corridor, edgeR);
				if (neighbour.GetNeighbour(edgeL) == null) toMoveLeft += neighbour.GetNextCorrectionXz(to, corridor, edgeL);
			}

			return toMoveLeft == Vector3.zero ? toMoveRight : toMoveRight == Vector3.zero ? toMoveLeft : (toMoveRight.sqrMagnitude < toMoveLeft.sqrMagnitude ? toMoveRight : toMoveLeft);
		}

		private static Vector3 Round(Vector3 edge) { return new Vector3((float) Math.Round(edge.x), (float) Math.Round(edge.y), (float) Math.Round(edge.z)); }

		/// <summary>
		/// Follows links by the sign of each axis, and a zero direction returns this. A diagonal
		/// goes through the x link and then z whenever the x link exists, even if that second step
		/// is null; otherwise it goes through z and then x. For example, (1,0,1) gives _right._fwd.
		/// </summary>
		private NavigationNode GetNeighbour(Vector3 direction) {
			var xInt = (sbyte) (Math.Abs(direction.x) < float.Epsilon ? 0 : direction.x > float.Epsilon ? 1 : -1);
			var zInt = (sbyte) (Math.Abs(direction.z) < float.Epsilon ? 0 : direction.z > float.Epsilon ? 1 : -1);
			if (xInt != 0 || zInt != 0) {
				var right = xInt == 0 ? null : xInt == 1 ? _right : _left;
				var fwd = zInt == 0 ? null : zInt == 1 ? _fwd : _bwd;

				return right != null ? right.GetNeighbour(new Vector3(0, 0, zInt)) : fwd != null ? fwd.GetNeighbour(new Vector3(xInt, 0, 0)) : null;
			}
			return this;
		}

		private Vector3 GetLocal(Vector3 locationGlobal) { return locationGlobal - new Vector3(_x, 0, _z); }
		private float GetHeight(Vector3 localPosition) { return _slopeX * localPosition.x / 2f + _slopeZ * localPosition.z / 2f + _y / 2f; }

		/// <summary>
		/// Nudges the target until no edge needs correcting, then sets its height on this cell's
		/// slope plane. It puts in next the cell the target falls in: this cell, an adjacent or
		/// diagonal cell, or null where no link exists.
		/// </summary>
		public Vector3 CorrectGoto(Vector3 to, float corridor, out NavigationNode next) {
			for (var i = 0; i < 4; i++) {
				_corrections[i] = GetNextCorrectionXz(to, corridor, _edges[i]);
			}

			var correction = _corrections[0];
			for (var i = 1; i < 4; i++) {
				if (correction == Vector3.zero || _corrections[i] != Vector3.zero && _corrections[i].sqrMagnitude < correction.sqrMagnitude) correction = _corrections[i];
			}

			if (correction == Vector3.zero) {
				var correctedTo = new Vector3(to.x, GetHeight(GetLocal(to)), to.z);

				var localCorrected = GetLocal(correctedTo);
				var centered = localCorrected - new Vector3(0.5f, 0, 0.5f);

				// Example: cell (0,0) and target (1.2,y,0.4) give centred (0.7,_,-0.1), so next is
				// _right.
				next = GetNeighbour(new Vector3(Math.Abs(centered.x) > .5f ? Math.Sign(centered.x) : 0, 0, Math.Abs(centered.z) > .5f ? Math.Sign(centered.z) : 0));
				return correctedTo;
			}
			var newTo = to + correction*1.01f;
			return CorrectGoto(newTo, corridor, out next);
		}

		/// <summary>
		/// Packs unblocked flat cells greedily into same-height rectangles, gives each unblocked
		/// slope its own quad and leaves blocked cells out. The rectangles are merged along z
		/// before they are turned into triangles.
		/// </summary>
		public static IEnumerable<MaterialdMesh> CreateColliders(IEnumerable<NavigationNode> nodes) {
			var toConvert = nodes.Where(e => !e.IsSlope && !e.Blocked).ToList();
			var slopes = nodes.Where(e => e.IsSlope && !e.Blocked).ToList();
			var rects = new List<Rectangle2D>();

			while (toConvert.Count > 0) { rects.Add(FindColliderRect(toConvert)); }

			var collider = new MaterialdMesh(new Triangle[0], null);
			foreach (var each in slopes) { each.AddColliderData(collider); }

			rects = MergeRectangles(rects);

			foreach (var each in rects) {
				var vertices = new List<Vertex>(4);
				// Rectangle Y and Y2 span grid z, and Z holds the cells' _y, halved as in
				// GetHeight; the corner order matches AddColliderData.
				vertices.Add(new Vertex(new Vector3(each.X, each.Z / 2f, each.Y)));
				vertices.Add(new Vertex(new Vector3(each.X, each.Z / 2f, each.Y2)));
				vertices.Add(new Vertex(new Vector3(each.X2, each.Z / 2f, each.Y)));
				vertices.Add(new Vertex(new Vector3(each.X2, each.Z / 2f, each.Y2)));

				collider.AddTriangle(new Triangle(vertices.Take(3)));
				collider.AddTriangle(new Triangle(vertices.Skip(1).Take(3).Reverse()));
			}

			return collider.SubdivideToValidSize();
		}

		/// <summary>
		/// Joins rectangles with equal X, Width and Z that touch end to end along Y; rectangles
		/// side by side along X are never joined. The foreach is left after each Remove, because
		/// changing rects during enumeration would throw.
		/// </summary>
		private static List<Rectangle2D> MergeRectangles(List<Rectangle2D> rects) {
			var output = new List<Rectangle2D>();

			while (rects.Count > 0) {
				var first = rects[0];
				rects.RemoveAt(0);

				var performedMerge = true;
				while (performedMerge) {
					performedMerge = false;
					foreach (var rect in rects) {
						if (rect.X == first.X && rect.Z == first.Z && rect.Width == first.Width && rect.Y == first.Y2) {
							first.Height += rect.Height;
							rects.Remove(rect);
							performedMerge = true;
							break;
						} else if (rect.X == first.X && rect.Z == first.Z && rect.Width == first.Width && rect.Y2 == first.Y) {
							first.Y = rect.Y; first.Height += rect.Height;
							rects.Remove(rect);
							performedMerge = true;
							break;
						}
					}
				}

				output.Add(first);
			}

			return output;
		}

		/// <summary>
		/// Takes the first remaining cell and grows a 1×1 rectangle at its height until no
		/// direction can add a full strip. Absorbed cells leave the pool, so each cell ends up in
		/// exactly one rectangle.
		/// </summary>
		private static Rectangle2D FindColliderRect(List<NavigationNode> nodes) {
			var first = nodes[0];
			nodes.RemoveAt(0);

			var result = new Rectangle2D(first.X, first.Z, 1, 1, first.Y);

			var expanded = true;
			while (expanded) {
				var expRight = ExpandRight(result, nodes);
				var expLeft = ExpandBottom(result, nodes);
				var expFwd = ExpandLeft(result, nodes);
				var expBwd = ExpandTop(result, nodes);

				expanded = expRight || expLeft || expFwd || expBwd;
			}

			return result;
		}

		/// <summary>
		/// All-or-nothing: every cell of the column at X2 across Y..Y2 must exist at the
		/// rectangle's height, otherwise nothing is removed and false is returned. The other Expand
		/// helpers follow the same rule.
		/// </summary>
		private static bool ExpandRight(Rectangle2D rect, List<NavigationNode> nodes) {
			var toRemove = new List<NavigationNode>();
			for (var z = rect.Y; z < rect.Y2; z++) {

				var right = nodes.FirstOrDefault(e => e.X == rect.X2 && e.Z == z && e.Y == rect.Z);

				if (right == null) return false;

				toRemove.Add(right);
			}

			foreach (var each in toRemove) { nodes.Remove(each); }

			rect.Width += 1;
			return true;
		}

		private static bool ExpandLeft(Rectangle2D rect, List<NavigationNode> nodes) {
			var toRemove = new List<NavigationNode>();
			for (var z = rect.Y; z < rect.Y2; z++) {

				var left = nodes.FirstOrDefault(e => e.X == rect.X - 1 && e.Z == z && e.Y == rect.Z);

				if (left == null) return false;

				toRemove.Add(left);
			}

			foreach (var each in toRemove) { nodes.Remove(each); }

			rect.X -= 1;
			rect.Width += 1;
			return true;
		}

		private static bool ExpandBottom(Rectangle2D rect, List<NavigationNode> nodes) {
			var toRemove = new List<NavigationNode>();
			for (var x = rect.X; x < rect.X2; x++) {

				var down = nodes.FirstOrDefault(e => e.X == x && e.Z == rect.Y2 && e.Y == rect.Z);

				if (down == null) return false;

				toRemove.Add(down);
			}

			foreach (var each in toRemove) { nodes.Remove(each); }

			rect.Height += 1;
			return true;
		}

		private static bool ExpandTop(Rectangle2D rect, List<NavigationNode> nodes) {
			var toRemove = new List<NavigationNode>();
			for (var x = rect.X; x < rect.X2; x++) {

				var up = nodes.FirstOrDefault(e => e.X == x && e.Z == rect.Y + 1 && e.Y == rect.Z);

				if (up == null) return false;

				toRemove.Add(up);
			}

			foreach (var each in toRemove) { nodes.Remove(each); }

			rect.Y += 1;
			rect.Height += 1;
			return true;
		}

		/// <summary>
		/// Corner heights follow the slope plane and are halved like GetHeight. For example, _y=2
		/// with _slopeX=2 gives heights 1, 1, 2, 2 for corners (0,0), (0,1), (1,0), (1,1).
		/// </summary>
		private void AddColliderData(MaterialdMesh collider) {
			var vertices = new List<Vertex>(4);
			for (var x = 0; x < 2; x++) {
				for (var z = 0; z < 2; z++) {
					vertices.Add(new Vertex(new Vector3(_x + x, (_y + x * _slopeX + z * _slopeZ)/2f, _z + z)));
				}
			}

			collider.AddTriangle(new Triangle(vertices.Take(3)));
			collider.AddTriangle(new Triangle(vertices.Skip(1).Take(3).Reverse()));
		}

		/// <summary>
		/// Needs _messageBus, which is null when no ServiceLocator instance existed at
		/// construction.
		/// </summary>
		public void OnClicked() { _messageBus.Publish(new NavigationNodeClickedMessage(this)); }

		/// <summary>
		/// Adds a diagonal only when both routes around the corner reach the same cell and both
		/// side cells are unblocked. Direct links are yielded even if the linked cell has been
		/// blocked since linking; GetCellsAroundMe filters those out.
		/// </summary>
		public IEnumerable<NavigationNode> Neighbours {
			get {
				if (_left != null) {
					yield return _left;

					if (_left._fwd != null && _fwd != null && _left._fwd == _fwd._left && !_left.Blocked && !_fwd.Blocked) {
						yield return _left._fwd;
					}
				}
				if (_right != null) {
					yield return _right;

					if (_right._bwd != null && _bwd != null && _right._bwd == _bwd._right && !_right.Blocked && !_bwd.Blocked) {
						yield return _right._bwd;
					}
				}
				if (_fwd != null) {
					yield return _fwd;

					if (_fwd._right != null && _right != null && _fwd._right == _right._fwd && !_fwd.Blocked && !_right.Blocked) {
						yield return _fwd._right;
					}
				}
				if (_bwd != null) {
					yield return _bwd;

					if (_bwd._left != null && _left != null && _bwd._left == _left._bwd && !_bwd.Blocked && !_left.Blocked) {
						yield return _bwd._left;
					}
				}
			}
		}

		public bool BlockedExternal { get { return _blockedExternal; } }

		/// <summary>
		/// The navigation's own block (overlap), without the externally set one.
		/// </summary>
		public bool BlockedInNavigation { get { return _blocked; } }

		/// <summary>
		/// Because of this, SetAccessible can lift only the external block, never one set by
		/// CheckBlockedByHeight.
		/// </summary>
		public bool Blocked { get { return _blocked || _blockedExternal; } }

		public bool IsRepelling(int repellFlags) { return (_repells & repellFlags) != 0; }

		public bool IsRepelling(RepellentFlag flag) { return (_repells & (int) flag) != 0; }
		#endregion

		#region Public API
		public void SetAccessible(bool accessible) { _blockedExternal = !accessible; }

		public void DrawBarycenterGizmo(Color color) {
			Gizmos.color = color;
			Gizmos.DrawSphere(Center, 0.1f);
		}

		public void DrawPathGizmoTo(NavigationNode next) {
			Gizmos.color = Color.red;
			Gizmos.DrawLine(Center, next.Center);
		}
		
		public override string ToString() { return string.Format("X: {0}, Z: {1}, Y: {2}", _x, _z, _y); }
		#endregion

		public enum NeighbourDirection {
			left,
			right,
			forward,
			backward,
			none
		}

		#region Serialization
		public static void RegisterFormatters() {
			BinarySerializer.RegisterFormatter(new NavigationNodeValueFormatter());
			BinarySerializer.RegisterFormatter(new SpawnPointValueFormatter());
		}

		private class NavigationNodeValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<NavigationNode> {

			private const int Version = 4;

			public Type FormattedType { get { return typeof(NavigationNode); } }

			/// <summary>
			/// The field order must match Read's version-4 path. The centre, links, weight and
			/// external block are not stored, and UpdateCenter runs on the source first.
			/// </summary>
			public void Write(NavigationNode source, IBinarySerializer target) {
				source.UpdateCenter();
				target.Write(Version);

				target.Write(source._x);
				target.Write(source._y);
				target.Write(source._z);
				target.Write(source._slopeX);
				target.Write(source._slopeZ);
				target.Write(source._blocked);
				target.Write((byte)source._type);

				target.Write(source._spawnPoint);

				target.Write(source._repells);
			}

			public NavigationNode Create() { return new NavigationNode(); }

			/// <summary>
			/// Accepts older layouts: version 3 and later add the type, version 3 alone carries a
			/// string that is skipped, version 4 adds the spawn point and repell flags, and
			/// versions 1 and below end with a ushort that is skipped. Links must be rebuilt with
			/// FindNeighbours after loading.
			/// </summary>
			public NavigationNode Read(IBinarySerializer source, NavigationNode target) {
				var version = source.Read<int>();
				if (version >= 1) {
					target._x = source.Read<short>();
					target._y = source.Read<short>();
					target._z = source.Read<short>();
					target._slopeX = source.Read<sbyte>();
					target._slopeZ = source.Read<sbyte>();
					target._blocked = source.Read<bool>();
				}

				if (version >= 3) {
					target._type = (NavigationNodeType) source.Read<byte>();
				}

				if (version >= 3 && version < 4) {
					source.Read<string>();
				}

				if (version >= 4) {
					target._spawnPoint = source.Read<SpawnPoint>();
					target._repells = source.Read<short>();
				}

				if (version <= 1) {
					source.Read<ushort>();
				}

				target.UpdateCenter();
				return target;
			}
		}
		#endregion
	}
}
