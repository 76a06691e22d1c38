/*
 * Binary formatter for Unity meshes with a single submesh. Write emits a version, the name,
 * vertices, normals, tangents, triangle indices and four UV sets, and Read assigns them back in
 * the same order to the mesh from Create.
 */
using System;
using GalsaNia.Core.Util;
using UnityEngine;

public class MeshValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<Mesh>
{
    #region IBinarySerializerValueFormatter implementation
    public Type FormattedType { get { return typeof(Mesh); } }

    private const int Version = 1;

    public void Write(Mesh source, IBinarySerializer target)
    {
        // All triangles are written as one list, so a mesh with more than one submesh is rejected
        // with ArgumentException.
        if (source.subMeshCount > 1)
        {
            throw new ArgumentException();
        }
        target.Write(Version);

        target.Write(source.name);

        target.WriteEnumerable(source.vertices);
        target.WriteEnumerable(source.normals);
        target.WriteEnumerable(source.tangents);
        target.WriteEnumerable(source.triangles);

        target.WriteEnumerable(source.uv);
        target.WriteEnumerable(source.uv2);
        target.WriteEnumerable(source.uv3);
        target.WriteEnumerable(source.uv4);
    }
    #endregion

    #region IBinarySerializerValueFormatter implementation
    public Mesh Create()
    {
        return new Mesh();
    }
    #endregion

    #region IBinarySerializerValueFormatter implementation
    public Mesh Read(IBinarySerializer source, Mesh target)
    {
        int version = source.Read<int>();

        // For a version below 1 only the version is read, and the mesh is returned unchanged.
        if (version >= 1)
        {
            target.name = source.Read<string>();

            // Vertices are assigned before triangles because Unity checks triangle indices against
            // the vertex count already set.
            target.vertices = source.ReadEnumerable<Vector3>().AsArray();
            target.normals = source.ReadEnumerable<Vector3>().AsArray();
            target.tangents = source.ReadEnumerable<Vector4>().AsArray();
            target.triangles = source.ReadEnumerable<int>().AsArray();

            target.uv = source.ReadEnumerable<Vector2>().AsArray();
            target.uv2 = source.ReadEnumerable<Vector2>().AsArray();
            target.uv3 = source.ReadEnumerable<Vector2>().AsArray();
            target.uv4 = source.ReadEnumerable<Vector2>().AsArray();
        }

        return target;
    }
    #endregion
}
