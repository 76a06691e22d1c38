/*
 * Groups triangles by material into meshes, splits any mesh with too many distinct vertices into
 * halves along its longest axis, and turns each piece into an indexed Unity Mesh. OptimizeMesh is
 * the entry point: it buckets MaterialdTriangle input by material, wraps each bucket and flattens
 * what SubdivideToValidSize returns. A nested formatter writes a mesh as its material name plus
 * triangles, and on read it gets the Material back by publishing a ResolveTerrainMaterialMessage
 * on the message bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using UnityEngine;

public class MaterialdMesh {
    private List<Triangle> _tris;
    private Material _material;

    public MaterialdMesh(IEnumerable<Triangle> tris, Material material) {
        _tris = tris.AsList();
        _material = material;
    }

    /// <summary>
    /// Used by the formatter's Create; _tris stays null until Read fills it.
    /// </summary>
    private MaterialdMesh() {
    }

    public Material Material {
        get { return _material; }
    }

    /// <summary>
    /// Returns this mesh alone when it has 65534 or fewer distinct vertices by Vertex equality;
    /// otherwise it splits the mesh in two and recurses into each half, so every returned piece
    /// meets that bound. The result is lazy: halves are only split further as the sequence is
    /// enumerated.
    /// </summary>
    public IEnumerable<MaterialdMesh> SubdivideToValidSize() {
        if( _tris.SelectMany( (each) => each.Vertices ).Distinct().Count() <= 65534 )
            return this.Yield();

        var zlength = _tris.Max( (eachTri) => eachTri.Vertices.Max( (each) => each.Position.z ) ) -
                      _tris.Min( (eachTri) => eachTri.Vertices.Min( (each) => each.Position.z ) );
        var xlength = _tris.Max( (eachTri) => eachTri.Vertices.Max( (each) => each.Position.x ) ) -
                      _tris.Min( (eachTri) => eachTri.Vertices.Min( (each) => each.Position.x ) );
        var ylength = _tris.Max( (eachTri) => eachTri.Vertices.Max( (each) => each.Position.y ) ) -
                      _tris.Min( (eachTri) => eachTri.Vertices.Min( (each) => each.Position.y ) );
        MaterialdMesh[] subdivided;
        // Splits along the axis of greatest extent; only a strictly largest z or y wins, so ties
        // fall to x, e.g. extents x=10, y=10, z=5 split by x.
        if( zlength > xlength && zlength > ylength )
            subdivided = Subdivide( (tri) => tri.Vertices.Min( (each) => each.Position.z ) ).ToArray();
        else if( ylength > zlength && ylength > xlength )
            subdivided = Subdivide( (tri) => tri.Vertices.Min( (each) => each.Position.y ) ).ToArray();
        else
            subdivided = Subdivide( (tri) => tri.Vertices.Min( (each) => each.Position.x ) ).ToArray();

        return subdivided[0].SubdivideToValidSize().Concat( subdivided[1].SubdivideToValidSize() );
    }

    /// <summary>
    /// Sorts triangles by the given key (each caller passes the triangle's lowest vertex coordinate
    /// on one axis) and yields the lower half, then the rest; with 5 triangles the halves hold 2
    /// and 3.
    /// </summary>
    private IEnumerable<MaterialdMesh> Subdivide( Func<Triangle, float> coordinate ) {
        var ordered = _tris.OrderBy( coordinate );
        var firstCount = _tris.Count / 2;
        yield return new MaterialdMesh( ordered.Take( firstCount ), _material );
        yield return
            new MaterialdMesh( ordered.Skip( firstCount ).Take( _tris.Count - firstCount ), _material );
    }

    /// <summary>
    /// Deduplicates vertices, numbering them by first appearance, then emits three indices per
    /// triangle in triangle order: triangles ABC and CBD give distinct A,B,C,D and triangles
    /// 0,1,2,2,1,3.
    /// </summary>
    public Mesh CreateMesh( string name ) {
        var mesh = new Mesh();
        var allVerts = _tris.SelectMany( (each) => each.Vertices ).ToArray();
        var distinct = allVerts.Distinct().ToArray();

        var vertexIndices = new Dictionary<Vertex, int>();
        for( var i = 0; i < distinct.Length; i++ ) {
            vertexIndices.Add( distinct[i], i );
        }

        mesh.vertices = distinct.Select( (each) => each.Position ).ToArray();
        mesh.normals = distinct.Select( (each) => each.Normal ).ToArray();
        // A UV channel is set when at least one vertex has it; vertices without it still
        // contribute their stored Uv1 or Uv2 value.
        if( distinct.Any( (each) => each.HasUv1 ) )
            mesh.uv = distinct.Select( (each) => each.Uv1 ).ToArray();
        if( distinct.Any( (each) => each.HasUv2 ) )
            mesh.uv2 = distinct.Select( (each) => each.Uv2 ).ToArray();

        mesh.triangles = allVerts.Select( (each) => vertexIndices[each] ).ToArray();
        mesh.name = name;
        mesh.Optimize();
        mesh.RecalculateBounds();

        return mesh;
    }

    public void AddTriangle( Triangle triangle ) {
        _tris.Add( triangle );
    }

    public static void RegisterFormatters() {
        BinarySerializer.RegisterFormatter( new MaterialdMeshValueFormatter() );
    }

    private class MaterialdMeshValueFormatter : IBinarySerializerValueFormatter<MaterialdMesh> {
        private const int Version = 1;
        public Type FormattedType {
            get { return typeof (MaterialdMesh); }
        }

        /// <summary>
        /// Read expects fields in this order: version, material name or null, then the triangles.
        /// </summary>
        public void Write( MaterialdMesh source, IBinarySerializer target ) {
            target.Write( Version );
            target.Write( source._material == null ? null : source._material.name );
            target.WriteEnumerable( source._tris );
        }

        public MaterialdMesh Create() {
            return new MaterialdMesh();
        }

        public MaterialdMesh Read( IBinarySerializer source, MaterialdMesh target ) {
            var version = source.Read<int>();
            // Streams with a version below 1 read nothing further and return the empty instance
            // from Create.
            if( version >= Version ) {
                var materialName = source.Read<string>();
                if( materialName != null ) {
                    // The formatter is the sender, and a bus handler is expected to set
                    // ev.Material; without a ServiceLocator nothing is published and the material
                    // stays null.
                    var ev = new ResolveTerrainMaterialMessage( this, materialName );

                    if( ServiceLocator.Instance != null )
                        ServiceLocator.Instance.GetService< IMessageBus >()
                            .Publish( ev );
                    target._material = ev.Material;
                }
                target._tris = source.ReadEnumerable< Triangle >().AsList();
            }
            return target;
        }
    }

    /// <summary>
    /// One dictionary entry per material collects its triangles in input order; each entry becomes
    /// one MaterialdMesh that SubdivideToValidSize may split further.
    /// </summary>
    public static IEnumerable<MaterialdMesh> OptimizeMesh(IEnumerable<MaterialdTriangle> tris, Camera camera) {
        var trisByMaterial = new Dictionary< Material, List<Triangle> >();
        foreach(var eachTri in tris) {
            if(!trisByMaterial.ContainsKey(eachTri.Material)) {
                trisByMaterial.Add(eachTri.Material, new List< Triangle >() );
            }

            trisByMaterial[eachTri.Material].Add(eachTri.Triangle);
        }

        var keys = trisByMaterial.Keys.ToArray();
        foreach( var key in keys ) {
            trisByMaterial[key] = trisByMaterial[key].ToList();
        }

        foreach(var key in keys) {
            var quads = RectangularQuad.FromTriangles( trisByMaterial[key] );
        }

        var meshInfos =
            trisByMaterial.Keys.Select(
                (each) => new MaterialdMesh( trisByMaterial[each], each ) );

        return meshInfos.SelectMany( (each) => each.SubdivideToValidSize() );
    }
}
