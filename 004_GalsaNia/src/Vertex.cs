/*
 * A mesh vertex value made of a position, a normal and two UV sets; the static Invalid value marks
 * a UV set as absent and is filled in by the shorter constructors. Move returns a shifted copy,
 * and equality and hashing compare all four fields exactly. A nested formatter handles binary
 * serialization, and IsOn tests the position against a segment.
 */
using System;
using UnityEngine;

public struct Vertex : IEquatable<Vertex> {

	#region Implementation
	private Vector3 _position;
	private Vector2 _uv1;
	private Vector2 _uv2;

	private Vector3 _normal;

	public Vertex(Vector3 position) : this(position, Vector3.zero) {}

	public Vertex(Vector3 position, Vector3 normal) : this(position, Invalid, normal) {}

	public Vertex(Vector3 position, Vector2 uv1, Vector3 normal) : this(position, uv1, Invalid, normal) {}

	public Vertex(Vector3 position, Vector2 uv1, Vector2 uv2, Vector3 normal) {
		_position = position;
		_uv1 = uv1;
		_uv2 = uv2;
		_normal = normal;
	}

	/// <summary>
	/// Sentinel for a missing UV, which HasUv1 and HasUv2 compare against exactly. A
	/// default-constructed Vertex has zero UVs, so both report true.
	/// </summary>
	public static readonly Vector2 Invalid = new Vector2(float.MinValue, float.MinValue);
	#endregion

	#region API

	public bool HasUv1 { get { return !Equals(_uv1, Invalid); } }
	
	public bool HasUv2 { get { return !Equals(_uv2, Invalid); } }

	public Vector3 Position { get { return _position; } }

	public Vector2 Uv1 { get { return _uv1; } }

	public Vector2 Uv2 { get { return _uv2; } }

	public Vector3 Normal { get { return _normal; } }

	public Vertex Move(Vector3 delta) { return new Vertex(_position + delta, _uv1, _uv2, _normal); }

	public override string ToString() { return string.Format("Position: {0}", Position); }

	#endregion

	#region Equals

	public bool Equals(Vertex other) {
		return _position.Equals(other._position) && _uv1.Equals(other._uv1) && _uv2.Equals(other._uv2) && _normal.Equals(other._normal);
	}

	public override bool Equals(object obj) {
		if (ReferenceEquals(null, obj)) return false;
		return obj.GetType() == GetType() && Equals((Vertex) obj);
	}

	public override int GetHashCode() {
		unchecked {
			var hashCode = _position.GetHashCode();
			hashCode = (hashCode*397) ^ _uv1.GetHashCode();
			hashCode = (hashCode*397) ^ _uv2.GetHashCode();
			hashCode = (hashCode*397) ^ _normal.GetHashCode();
			return hashCode;
		}
	}
	#endregion

	#region Serialisation
	public static void RegisterFormatters() { BinarySerializer.RegisterFormatter(new VertexValueFormatter()); }

	private class VertexValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<Vertex> {

		private const int Version = 1;

		public Type FormattedType { get { return typeof(Vertex); } }

		public void Write(Vertex source, IBinarySerializer target) {
			target.Write(Version);
			target.Write(source._position);
			target.Write(source._uv1);
			target.Write(source._uv2);
			target.Write(source._normal);
		}

		public Vertex Create() { return new Vertex(); }

		/// <summary>
		/// target arrives as a copy of the struct, so the filled value reaches the caller only
		/// through the return value.
		/// </summary>
		public Vertex Read(IBinarySerializer source, Vertex target) {
			var version = source.Read<int>();
			if (version >= 1) {
				target._position = source.Read<Vector3>();
				target._uv1 = source.Read<Vector2>();
				target._uv2 = source.Read<Vector2>();
				target._normal = source.Read<Vector3>();
			}
			return target;
		}
	}
	#endregion

	/// <summary>
	/// edge needs at least two points. Apart from exact endpoint matches, it checks that the
	/// position lies forward of edge[0] along the edge and closer to it than edge[1] is. Example:
	/// edge (0,0,0)-(2,0,0) and position (1,0,0) give a dot product of 2 and |AP|² 1 &lt; 4, so the
	/// result is true.
	/// </summary>
	public bool IsOn(Vector3[] edge) {
		if (Position.Equals(edge[0]) || Position.Equals(edge[1])) {
			return true;
		}

		var ab = edge[1] - edge[0];
		var ap = Position - edge[0];

		return  Vector3.Dot(ab, ap) > float.Epsilon && ap.sqrMagnitude < ab.sqrMagnitude;
	}	
}
