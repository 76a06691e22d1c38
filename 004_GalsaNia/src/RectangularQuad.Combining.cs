using System.Collections.Generic;
using UnityEngine;

public partial class RectangularQuad {
    /// <summary>
    /// Merges the first other quad of the list that shares a whole edge with this one and
    /// continues it straight on, so the two form one larger rectangle: this quad takes over the far
    /// corners of the other, which leaves the list. True when a merge happened.
    /// </summary>
    public bool CombineWith( List< RectangularQuad > quads ) {
        for( int i = 0; i < 4; i++ ) {
            var start = GetVertexAtLooping( i );
            var end = GetVertexAtLooping( i + 1 );

            foreach( var other in quads ) {
                if( other == this )
                    continue;

                for( int j = 0; j < 4; j++ ) {
                    // Neighbours of the same winding run the shared edge the other way round.
                    if( !other.GetVertexAtLooping( j ).Position.Equals( end.Position ) ||
                        !other.GetVertexAtLooping( j + 1 ).Position.Equals( start.Position ) )
                        continue;

                    var farFromStart = other.GetVertexAtLooping( j + 2 );
                    var farFromEnd = other.GetVertexAtLooping( j + 3 );
                    var before = GetVertexAtLooping( i + 3 );

                    if( !IsStraight( before.Position, start.Position, farFromStart.Position ) )
                        continue;

                    _verts[i % 4] = farFromStart;
                    _verts[( i + 1 ) % 4] = farFromEnd;
                    quads.Remove( other );
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when b lies on the straight way from a on to c, which keeps the merged rim a rectangle.
    /// </summary>
    private static bool IsStraight( Vector3 a, Vector3 b, Vector3 c ) {
        var first = b - a;
        var second = c - b;
        return Vector3.Cross( first, second ).sqrMagnitude <= 1e-8f && Vector3.Dot( first, second ) > 0f;
    }
}
