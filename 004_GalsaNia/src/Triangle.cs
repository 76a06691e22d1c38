/*
 * Triangle of three vertices with lazily cached geometry: Normal and the right-angle test are
 * computed on first use and kept. Hypotenuse is valid only when a right angle exists, and its
 * getter runs IsRightAngled first to ensure that. RectangularQuad relies on both to pair triangles
 * into quads. A nested formatter saves the three vertices and the cached normal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Util;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Equality compares the vertices in order.
/// </summary>
public class Triangle : IEquatable< Triangle > {
    private Vector3 _normal;
    private Vertex[] _verts;
    private bool? _isRightAngled;
    private Vertex[] _hypotenuse;

    /// <summary>
    /// Throws ArgumentException unless exactly three vertices are given.
    /// </summary>
    public Triangle( IEnumerable<Vertex> verts ) {
        _verts = verts.AsArray();

        if( _verts.Length != 3 )
            throw new ArgumentException();

        _normal = Vector3.zero;
        _isRightAngled = null;
    }

    private Triangle() {
    }

    public bool Equals(Triangle other) {
        // The vertices are compared element by element; the normal is derived from them and is
        // cached lazily, so it is left out.
        return _verts.SequenceEqual( other._verts );
    }

    public override bool Equals(object obj) {
        if( ReferenceEquals( null, obj ) )
            return false;
        if( obj.GetType() != GetType() )
            return false;
        return Equals((Triangle) obj);
    }

    public override int GetHashCode() {
        int hashCode = 0;
        // Order-sensitive like Equals: each step multiplies by 397 and XORs the next vertex hash,
        // so the same vertices in another order usually hash differently.
        hashCode = _verts.Aggregate( hashCode, (current, each) => (current*397) ^ each.GetHashCode() );
        return hashCode;
    }

    public Vector3 Normal {
        // A zero vector marks the normal as not yet computed, so a triangle whose cross product
        // Unity normalizes to zero recomputes it on every call.
        get { return _normal == Vector3.zero ? _normal = Vector3.Normalize(Vector3.Cross( _verts[1].Position - _verts[0].Position, _verts[2].Position - _verts[0].Position )) : _normal; }
    }

    public IEnumerable<Vertex> Vertices {
        get { return _verts; }
    }

    /// <summary>
    /// Edges v0v1, v1v2 and v2v0 are checked in consecutive pairs, and the pair at step i meets at
    /// vertex i+1, so the hypotenuse is the other two vertices: at i=0 the corner is v1 and the
    /// hypotenuse v2,v0. The first right angle found wins.
    /// </summary>
    public bool IsRightAngled {
        get {
            if( _isRightAngled == null ) {
                var lines = new[]
                            {
                                new[] {_verts[0].Position, _verts[1].Position},
                                new[] {_verts[1].Position, _verts[2].Position},
                                new[] {_verts[2].Position, _verts[0].Position},
                            };

                for( int i = 0; i < 3; i++ ) {
                    var lineA = lines[i][1] - lines[i][0];
                    var lineB = lines[( i + 1 ) % 3][1] - lines[( i + 1 ) % 3][0];
                    // Tests whether consecutive edges are perpendicular, up to float rounding:
                    // the cosine of their angle must be below 1e-5.
                    if( Math.Abs( Vector3.Dot( lineA.normalized, lineB.normalized ) ) < 1e-5f ) {
                        _isRightAngled = true;
                        _hypotenuse = new[] {_verts[( i + 2 ) % 3], _verts[(i + 3) % 3]};
                        break;
                    }
                }

                if(_isRightAngled == null)
                    _isRightAngled = false;
            }

            return _isRightAngled.Value;
        }
    }

    public Vertex[] Hypotenuse {
        get {
            if( !IsRightAngled )
                throw new InvalidOperationException();

            return _hypotenuse;
        }
    }

    public static void RegisterFormatters() {
        BinarySerializer.RegisterFormatter( new TriangleValueFormatter() );
    }

    private class TriangleValueFormatter : IBinarySerializerValueFormatter<Triangle> {
        private const int Version = 1;
        public Type FormattedType {
            get { return typeof (Triangle); }
        }

        public void Write( Triangle source, IBinarySerializer target ) {
            // The normal written is the cached value, so it is zero if Normal was never read;
            // after Read it is then recomputed lazily.
            target.Write( Version );
            target.WriteConstEnumerable( source._verts );
            target.Write( source._normal );
        }

        public Triangle Create() {
            return new Triangle();
        }

        public Triangle Read( IBinarySerializer source, Triangle target ) {
            var version = source.Read<int>();
            if( version >= Version ) {
                // Exactly three vertices are read, matching the constructor's rule; _isRightAngled
                // stays null, so the right-angle test runs again on first use.
                target._verts = source.ReadConstEnumerable< Vertex >( 3 ).AsArray();
                target._normal = source.Read< Vector3 >();
            }
            return target;
        }
    }
}
