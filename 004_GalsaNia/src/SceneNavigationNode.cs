/*
 * A scene marker for one navigation cell that holds its slopes, walkability and export settings.
 * UnityWorldPosition shifts the transform one unit along +z, and IsPositionIn2DRange tests
 * straight-line neighbours against that shifted point. CreateGizmo builds a sloped quad mesh and
 * caches it in a static two-level dictionary keyed first by SlopeX and then by SlopeZ, so all
 * nodes with the same slopes share one mesh.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Terrain.Navigation;
using UnityEngine;


public class SceneNavigationNode : MonoBehaviour
{
    // Public Members

    public sbyte SlopeX;

    public sbyte SlopeZ;

    public bool Walkable = true;

    public bool ExportForNavigation = true;

    public RepellentFlag[] RepellFlags;

    public NavigationNodeType Type;

    public bool DoesNotNeedGeometry;

    // Private Members

    private static Dictionary<int, Dictionary<int, Mesh>> _gizmos;

    // Public Methods

    public Vector3 UnityWorldPosition
    {
        get { return transform.position + new Vector3(0, 0, 1); }
    }

    public bool IsPositionIn2DRange(Vector3 otherPosition, int range)
    {
        // && binds tighter than ||, so the result is true when the other point lies exactly range
        // away on one axis and is equal on the other, compared as exact floats; from (2, 0, 4)
        // with range 3, (5, 0, 4) passes and (5, 0, 5) fails.
        bool result = Math.Abs(this.UnityWorldPosition.x - otherPosition.x) == range &&
                      this.UnityWorldPosition.z == otherPosition.z ||
                      Math.Abs(this.UnityWorldPosition.z - otherPosition.z) == range &&
                      this.UnityWorldPosition.x == otherPosition.x;

        return result;
    }

    // Private Methods

    private Mesh CreateGizmo()
    {
        if (!_gizmos.ContainsKey(SlopeX))
            _gizmos.Add(SlopeX, new Dictionary<int, Mesh>());

        if (!_gizmos[SlopeX].ContainsKey(SlopeZ))
        {
            // Corners rise by half a unit per slope step along each axis, and the far corner adds
            // both slopes; SlopeX = 1 and SlopeZ = 2 put it at height 1.5.
            _gizmos[SlopeX].Add(SlopeZ, new Mesh()
            {
                vertices = new Vector3[]
                {
                    Vector3.zero,
                    new Vector3(1f, 0.5f*SlopeX, 0f),
                    new Vector3(0f, 0.5f*SlopeZ, 1f),
                    new Vector3(1f, 0.5f*(SlopeX + SlopeZ), 1f),
                },
                normals = new Vector3[]
                {
                    new Vector3(0, 1, 0),
                    new Vector3(0, 1, 0),
                    new Vector3(0, 1, 0),
                    new Vector3(0, 1, 0),
                },
                uv = new Vector2[]
                {
                    new Vector2(0, 0),
                    new Vector2(0, 1),
                    new Vector2(1, 0),
                    new Vector2(1, 1),
                },
                triangles = new int[]
                {
                    2, 1, 0,
                    1, 2, 3,
                }
            });
        }

        return _gizmos[SlopeX][SlopeZ];
    }
}
