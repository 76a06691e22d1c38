/*
 * Pairs a Triangle with its Material and reads each triangle of a Unity Mesh, one per index triple
 * of each submesh, tagged with that submesh's material.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MaterialdTriangle {
    private readonly Triangle _triangle;
    private readonly Material _material;

    public MaterialdTriangle( IEnumerable<Vertex> verts, Material material ) {
        _triangle = new Triangle( verts );
        _material = material;
    }

    public Material Material {
        get { return _material; }
    }

    public Triangle Triangle {
        get { return _triangle; }
    }

    /// <summary>
    /// Positions go through transform.TransformPoint when a transform is given, else stay local. A
    /// UV channel is copied only if its array matches the vertex count, otherwise each vertex gets
    /// Vertex.Invalid there. materials needs an entry per submesh, and normals one per vertex.
    /// </summary>
    public static IEnumerable<MaterialdTriangle> GetTriangles( Mesh mesh, Material[] materials, Transform transform ) {
        var hasUv1 = mesh.uv != null && mesh.uv.Length == mesh.vertices.Length;
        var hasUv2 = mesh.uv2 != null && mesh.uv2.Length == mesh.vertices.Length;
        var vertices =
            mesh.vertices.Select(
                (each, index) =>
                new Vertex( transform == null ? each : transform.TransformPoint( each ),
                            hasUv1 ? mesh.uv[index] : Vertex.Invalid,
                            hasUv2 ? mesh.uv2[index] : Vertex.Invalid,
                            mesh.normals[index] ) ).ToArray();

        var result = new List< MaterialdTriangle >();
        for( var subMesh = 0; subMesh < mesh.subMeshCount; subMesh++ ) {
            var indices = mesh.GetTriangles( subMesh );
            for( var i = 0; i < indices.Length; i += 3 ) {
                result.Add( new MaterialdTriangle(
                                new[] {vertices[indices[i]], vertices[indices[i + 1]], vertices[indices[i + 2]]},
                                materials[subMesh] ) );
            }
        }

        return result;
    }
}
