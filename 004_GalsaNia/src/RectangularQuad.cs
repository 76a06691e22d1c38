/*
 * Finds rectangles in triangle sets: right-angled triangles are grouped by normal, and two
 * triangles sharing a hypotenuse with its endpoints in reverse order are removed and merged into a
 * quad. Static helpers test which quads touch an edge, given as two points, and merge quads along
 * it; Combine repeats CombineWith until a pass changes nothing.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
public partial class RectangularQuad {
    private Vertex[] _verts;

    public RectangularQuad(Vertex[] verts) {
        _verts = verts;
    }

    public static IEnumerable< RectangularQuad > FromTriangles( IEnumerable< Triangle > tris ) {
        var quads = new List< RectangularQuad >();
        var trisByNormal =
            tris.Where((each) => each.IsRightAngled)
                .GroupBy( (each) => each.Normal )
                .Select( (each) => each.ToList() )
                .ToArray();

        foreach( var trisForNormal in trisByNormal ){
            RectangularQuad foundQuad;
            // Each call removes one matching pair from trisForNormal, so the loop ends once no
            // pair remains in that group.
            while( ( foundQuad = FindQuadAndRemoveTris( trisForNormal ) ) != null) {
                quads.Add( foundQuad );
            }
        }

        return quads;
    }

    private static RectangularQuad FindQuadAndRemoveTris(List<Triangle> triangles) {
        for( int i = 0; i < triangles.Count; i++ ) {
            var reference = triangles[i];
            var match =
                triangles.Skip( i + 1 )
                    .FirstOrDefault(
                        (each) =>
                        each.Hypotenuse[0].Equals(reference.Hypotenuse[1]) &&
                        each.Hypotenuse[1].Equals(reference.Hypotenuse[0]) );

            if( match == null )
                continue;
            
            triangles.RemoveAt( i );
            triangles.Remove( match );
            // For reference hypotenuse A,C with right-angle corner B and match corner D, the quad
            // is C,B,A,D: corners run around the perimeter and the shared hypotenuse is a
            // diagonal.
            return new RectangularQuad( new [] {
                reference.Hypotenuse[1],
                reference.Vertices.Except(reference.Hypotenuse).Single(),
                reference.Hypotenuse[0],
                match.Vertices.Except( match.Hypotenuse ).Single() } );
        }

        return null;
    }

    private Vertex GetVertexAtLooping( int index ) {
        // Index 4 wraps to 0, letting IsTangetial test the closing side from corner 3 to corner 0.
        return _verts[index % 4];
    }

    /// <summary>
    /// Stops at the first quad whose CombineWith returns true and restarts from the list's head,
    /// recursing until a pass finds nothing.
    /// </summary>
    public static List< RectangularQuad > Combine( List< RectangularQuad > quads ) {
        bool hasCombined = false;
        foreach(var quad in quads) {
            hasCombined = hasCombined || quad.CombineWith(quads);
            if( hasCombined )
                break;
        }

        if( hasCombined)
            quads = Combine( quads );

        return quads;
    }

    /// <summary>
    /// Returns true at once if a quad has both edge points among its corners. Otherwise it takes a
    /// quad with a corner at edge[0], picks its corner that IsOn the edge without being an
    /// endpoint, and recurses on the shorter edge from there to edge[1].
    /// </summary>
    private static bool CombineToEdge( List<RectangularQuad> quadsOnEdge, Vector3[] edge ) {
        var containing = quadsOnEdge.FirstOrDefault( (each) => each.FitsEdge( edge ) );
        if(containing != null)
            return true;

        var withOneEnd = quadsOnEdge.FirstOrDefault( (eachQuad)=> eachQuad._verts.Any((eachVert)=>eachVert.Position.Equals( edge[0] )) );

        if( withOneEnd == null )
            return false;

        var vertexNotOnEdge =
            withOneEnd._verts.First( (eachVertex) => eachVertex.IsOn( edge ) && !edge.Any( (eachEdgeVertex) => eachEdgeVertex.Equals( eachVertex.Position ) ) );

        var innerEdge = new[] {vertexNotOnEdge.Position, edge[1]};

        if(CombineToEdge( quadsOnEdge, innerEdge )) {
            if(withOneEnd.CombineWith( quadsOnEdge ))
                quadsOnEdge.Remove( withOneEnd );

            return withOneEnd.CombineWith( quadsOnEdge );
        }
        
        return false;
    }

    private bool FitsEdge( IEnumerable<Vector3> edge ) {
        return edge.All( ( eachEdgePoint ) => _verts.Any( (eachVertex) => eachVertex.Position.Equals(eachEdgePoint) ) );
    }

    private static List< RectangularQuad > GetQuadsOn( Vector3[] edge, IEnumerable< RectangularQuad > quads ) {
        return quads.Where((each)=>each.IsTangetial(edge)).ToList();
    }

    private bool IsTangetial( Vector3[] edge ) {
        for( int i = 0; i < 4; i++ ) {
            if( GetVertexAtLooping( i ).IsOn( edge ) && GetVertexAtLooping( i + 1 ).IsOn( edge ) )
                return true;
        }
        return false;
    }
}
