/*
 * Splits a terrain map into connected regions of equal terrain id and gives each cell a transition
 * value that describes where the base terrain touches it. Tile holds one cell and its value, and
 * TileChunk holds the tiles of one region. extractChunksFromMap scans a working map and
 * flood-fills each region through extractChunk and extractThis, reading tile values from a
 * precomputed transition map. Filled cells are marked -1 in that working map, so the flood and the
 * outer scan share it and never claim a cell twice. calcTransition computes the bitmask directly
 * and is used by addTiles and buildFromSet. The query methods then select rim, inner, spot or
 * exact-type cells by that value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game {
    public class Tile {
		// individual transition tile values for chunking
	    public const int CENTRAL = 0; // fully surrounded by chunk type (on all four sides)
	    /// <summary>
	    /// Corner values are sums of the side flags from calcTransition (west 1, north 2, east 4,
	    /// south 8), so 3 means base terrain lies west and north, 6 north and east, 12 east and
	    /// south, and 9 south and west.
	    /// </summary>
	    public const int CORNER_N = 3; // pointing north with edge on east
	    public const int CORNER_E = 6; // pointing east with edge on south
	    public const int CORNER_S = 12; // pointing south with edge on west
	    public const int CORNER_W = 9; // pointing west with edge on north
	    /// <summary>
	    /// Tip values are the diagonal flags, which calcTransition sets only when no side neighbour
	    /// is base terrain: 16 north-west, 32 north-east, 64 south-east and 128 south-west.
	    /// </summary>
	    public const int TIP_N = 16; // tip/single cell pointing north
	    public const int TIP_E = 32;
	    public const int TIP_S = 64;
	    public const int TIP_W = 128;
	    /// <summary>
	    /// Edge values are single side flags, meaning exactly one side neighbour is base terrain: 1
	    /// west, 2 north, 4 east and 8 south.
	    /// </summary>
	    public const int EDGE_NE = 2; // edge pointing east-northeast
	    public const int EDGE_SE = 4; // edge pointing south-southeast
	    public const int EDGE_SW = 8; // edge pointing west-southwest
	    public const int EDGE_NW = 1; // edge pointing north-northwest
	    
	    public int x = 0;
		public int y = 0;
		public int type = 0;
		
		public Tile(int cellX, int cellY, int transitionType)
		{
			x = cellX;
			y = cellY;
			type = transitionType;
		}

		public bool isEdge() {
			return ( type == EDGE_NW || type == EDGE_NE || type == EDGE_SE || type == EDGE_SW );
		}
		public bool isTip() {
			// Any nonzero multiple of 16 counts as a tip, so combined diagonals such as 48 (16 +
			// 32) are tips too; values from calcTransition that reach 16 never carry side bits.
			return (type % 16 == 0 && type != 0);
		}
		public bool isCorner() {
			return ( type == CORNER_N || type == CORNER_E || type == CORNER_S || type == CORNER_W );
		}
	}	
	
	/// <summary>
	/// A region of tiles that share terrainID; bounds changes only through updateBounds and
	/// clearBounds, not when tiles are added, removed or moved.
	/// </summary>
	public class TileChunk
    {
	    // Terrain map chunking master variables
	    public int terrainID = 0;
		public List<Tile> tiles = null;
		public Rectangle2D bounds = null;
		
		public TileChunk( int terrainMapID ) {
	        terrainID = terrainMapID;
			tiles = new List<Tile>();
			bounds = new Rectangle2D();
		}
		
		/*
		 * Creates a copy of this chunk, uses the same tiles
		 */
		public TileChunk clone() {
			var newChunk = new TileChunk( terrainID );
			// ToList gives a new list holding the same Tile objects, so translating a clone also
			// moves the original's tiles, while adding or removing tiles stays separate; bounds
			// starts as a fresh Rectangle2D rather than a copy.
			newChunk.tiles = tiles.ToList();
			return newChunk;
		}
		
	    public CellSet getRimCells() {
	        CellSet rimCells = new CellSet();
	        foreach( Tile rimTile in tiles )  {
	            // Rim means any nonzero transition, so edges, corners, tips and every other mixed
	            // value count.
	            if ( rimTile.type != Tile.CENTRAL ) {
	                rimCells.Add( rimTile.x, rimTile.y );
	            }
	        }
	        return rimCells;
	    }
	    
	    public CellSet getSpotCells( bool includeCorners=false ) {
	        CellSet spotCells = new CellSet();
	        foreach( Tile spotTile in tiles ) {
	            // The side bits name base-terrain neighbours: bit 2 gives the cell to the north, 4
	            // east, 8 south and 1 west. With corners, each bit present adds its neighbour, so
	            // value 6 at (5,5) yields (5,4) and (6,5); without, only the four exact edge
	            // values add a cell, so 6 adds nothing.
	            if ( includeCorners ) {
	                if( ( spotTile.type & Tile.EDGE_NE ) == Tile.EDGE_NE )  spotCells.Add( spotTile.x, spotTile.y-1 );
	                if( ( spotTile.type & Tile.EDGE_SE ) == Tile.EDGE_SE )  spotCells.Add( spotTile.x+1, spotTile.y );
	                if( ( spotTile.type & Tile.EDGE_SW ) == Tile.EDGE_SW )  spotCells.Add( spotTile.x, spotTile.y+1 );
	                if( ( spotTile.type & Tile.EDGE_NW ) == Tile.EDGE_NW )  spotCells.Add( spotTile.x-1, spotTile.y );
	            } else {
	                if( spotTile.type == Tile.EDGE_NE )  spotCells.Add( spotTile.x, spotTile.y-1 );
	                if( spotTile.type == Tile.EDGE_SE )  spotCells.Add( spotTile.x+1, spotTile.y );
	                if( spotTile.type == Tile.EDGE_SW )  spotCells.Add( spotTile.x, spotTile.y+1 );
	                if( spotTile.type == Tile.EDGE_NW )  spotCells.Add( spotTile.x-1, spotTile.y );
	            }
	        }
	        return spotCells;
	    }
	    
	    public CellSet getInnerCells() {
	        CellSet interiorCells = new CellSet();
	        foreach( Tile innerTile in tiles ) {
	            if ( innerTile.type == Tile.CENTRAL ) interiorCells.Add( innerTile.x, innerTile.y );
	        }
	        return interiorCells;
	    }

        public CellSet getCellsByType( int tileType ) {
	        CellSet newCells = new CellSet();
	        foreach( Tile tile in tiles ) {
	            if ( tile.type == tileType ) {
	                newCells.Add( tile.x, tile.y );
	            }
	        }
	        return newCells;
	    }
	    
	    /* 
	     * Clears the bounds. Used if the bounds have already been read, 
	     * and the tiles list is altered _dramatically_
	     */
	    public void clearBounds() {
	        bounds = null;
	    }
	        
	    /* 
	     * Re-reads each tile, setting the bounds. Used if the bounds 
	     * have already been read, and the tiles list is altered 
	     * _dramatically_
	     */
	    public void updateBounds() {
			// These are sentinels; with no tiles they remain, and the call below becomes
			// Reset(16777215, 16777215, -33554430, -33554430).
			int minX = 16777215;
			int minY = 16777215;
			int maxX = -16777215;
			int maxY = -16777215;
		    foreach( Tile tile in tiles )  {
			    if ( tile.x < minX )  minX = tile.x;
			    if ( tile.y < minY )  minY = tile.y;
			    if ( tile.x > maxX )  maxX = tile.x;
			    if ( tile.y > maxY )  maxY = tile.y;
		    }
	        // Recreates the rectangle if clearBounds has set it to null.
	        if ( bounds == null )  bounds = new Rectangle2D();
	        // Width and height are max minus min, so tiles spanning x 2..5 give width 3.
	        bounds.Reset( minX, minY, maxX-minX, maxY-minY );
	    }

		public Tile getTile( int cellX, int cellY ) {
			// Linear scan that returns the first tile at the cell, or null if none is there.
			foreach( Tile tile in tiles ) {
				if ( tile.x == cellX && tile.y == cellY ) {
					return tile;
				}
			}
			return null;
		}
		
	    /// <summary>
	    /// Moves tiles in place; bounds keeps its old value until updateBounds runs.
	    /// </summary>
	    public void translate( int x, int y ) {
	        foreach( Tile tile in tiles ) {
		        tile.x += x;
		        tile.y += y;
		    }
		}

        public void removeAll( int type )
        {
			// Builds a filtered list instead of removing during the foreach, which would throw;
			// other tile lists, such as a clone's, keep the removed tiles.
			List<Tile> newtiles = new List<Tile>();
	        foreach( Tile tile in tiles ) {
                if ( tile.type != type ) newtiles.Add( tile );
            }
            tiles = newtiles;
        }
        
        public void removeTile( int cellX, int cellY ) {
		    for ( int i = 0; i < tiles.Count; i++ )  {
			    Tile tile = tiles[i];
			    if ( tile.x == cellX && tile.y == cellY ) {
			        tiles.RemoveAt(i);
			    }
			}
		}

        /// <summary>
        /// The region is grown from the seed cell to every side-connected cell whose value in
        /// remainingCells equals chunkMapId, and each cell gets its tile value from transitionMap
        /// at the same coordinates.
        /// </summary>
        public void extractChunk( int x, int y, Array2D<int> remainingCells, Array2D<int> transitionMap, int chunkMapId ) {
            extractThis( x, y, remainingCells, transitionMap );
		    int index = 0;
		    // tiles doubles as the queue: index walks forward while extractThis appends, so cells
		    // are visited breadth-first and the loop ends once every appended tile has been
		    // expanded. For id 3 at (0,0), (1,0) and (1,1), the seed (0,0) queues (1,0), which
		    // queues (1,1).
		    while ( index < tiles.Count ) {
	            var tile = tiles[index++];
	            x = tile.x; y = tile.y; // cache current tile xy
	            // Only side neighbours join, so cells touching only at a corner end up in separate
	            // chunks; cells are marked as they are queued, so a cell reached from two sides is
	            // added once.
	            if ( remainingCells.get( x+1, y ) == chunkMapId ) extractThis( x+1, y, remainingCells, transitionMap );
	            if ( remainingCells.get( x, y+1 ) == chunkMapId ) extractThis( x, y+1, remainingCells, transitionMap );
	            if ( remainingCells.get( x-1, y ) == chunkMapId ) extractThis( x-1, y, remainingCells, transitionMap );
	            if ( remainingCells.get( x, y-1 ) == chunkMapId ) extractThis( x, y-1, remainingCells, transitionMap );
			}
        }
        
        /// <summary>
        /// Marking before queuing keeps extractChunk from adding a cell twice and stops the scan in
        /// extractChunksFromMap from starting another chunk on it, because that scan skips negative
        /// values.
        /// </summary>
        private void extractThis( int x, int y, Array2D<int> remainingCells, Array2D<int> transitionMap ) {
            remainingCells.set( x, y, -1 ); // marks square as not do_extract
			int transitionType = transitionMap.get(x, y);
			var newTile = new Tile(x,y,transitionType);
		    tiles.Add( newTile );
        }
        
        protected void addTiles( IEnumerable<Cell> members, Array2D<int> referenceMap, int baseMapId ) {
            foreach (var member in members)
            {
                // Unlike extractChunk, the value is computed from referenceMap here rather than
                // read from a transition map.
                int transitionType = calcTransition(member.X, member.Y, referenceMap, baseMapId);
                tiles.Add( new Tile( member.X, member.Y, transitionType ) );
            }
	    }
	    
	    /* Calculates the transition type for a map square. Uses a Marching Square table */
		public static int calcTransition( int x, int y, Array2D<int> reference, int baseMapId ) {
			// Example: base terrain to the west and north gives 1 + 2 = 3 (CORNER_N); base terrain
			// only at the north-east diagonal gives 32 (TIP_E); no base neighbour at all gives 0
			// (CENTRAL).
			int transition = 0;
		    if ( reference.get( x-1, y, baseMapId ) == baseMapId ) { transition += 1; } // world square West
		    if ( reference.get( x, y-1, baseMapId ) == baseMapId ) { transition += 2; } // world square North
		    if ( reference.get( x+1, y, baseMapId ) == baseMapId ) { transition += 4; } // world square East
		    if ( reference.get( x, y+1, baseMapId ) == baseMapId ) { transition += 8; } // world square South
		    // Diagonals are checked only when no side neighbour is base, so results are either
		    // 1..15 from side flags or 16 and up from diagonal flags, never a mix.
		    if ( transition == 0 ) {
		        if ( reference.get( x-1, y-1, baseMapId ) == baseMapId ) transition += 16; // world square northWEST
		        if ( reference.get( x+1, y-1, baseMapId ) == baseMapId ) transition += 32; // world square northEAST
		        if ( reference.get( x+1, y+1, baseMapId ) == baseMapId ) transition += 64; // world square southEAST
		        if ( reference.get( x-1, y+1, baseMapId ) == baseMapId ) transition += 128; // world square southWEST
		    }
			return transition;
		}
		
        public static TileChunk buildFromSet(CellSet cells)
        {
            // The board is built from the set with argument 1; board entries equal to 0 count as
            // base terrain in calcTransition, and the chunk's terrainID is fixed at 1.
            var board = cells.ToArray<int>(1);
            var chunk = new TileChunk(1);
            chunk.addTiles(cells, board, 0);
            return chunk;
        }
        public static IEnumerable<TileChunk> extractChunksFromMap(Array2D<int> referenceMap, Array2D<int> transitionMap, int baseTerrainMapID, Rectangle2D clipRect = null)
        {
            int count = 0;
			Array2D<int> remainingMap = null;
			// All -1 marking happens on remainingMap, the clipped or cloned map, and the scan
			// covers its left..right and top..bottom extent with right and bottom excluded.
			if ( clipRect != null )  remainingMap = referenceMap.clipped( clipRect.X, clipRect.Y, clipRect.Width, clipRect.Height );
			else remainingMap = referenceMap.clone();
			var chunkArray = new List<TileChunk>();
			
			int mapLeft = remainingMap.left;
	        int mapTop = remainingMap.top;
	        int mapRight = remainingMap.right;
	        int mapBottom = remainingMap.bottom; 
		    
	        // outer loops check every tile in rows from top left
	        for ( int mapY = mapTop; mapY < mapBottom; mapY++ ) {
		        // Rows are scanned top to bottom and left to right, so each region's seed is its
		        // first cell in that order.
		        for ( int mapX = mapLeft; mapX < mapRight; mapX++ ) {
                    var here = remainingMap.get(mapX, mapY, baseTerrainMapID);
                    // Skips cells already claimed by an earlier chunk (-1) and cells of the base
                    // terrain, which never form chunks.
                    if (here < 0 || here == baseTerrainMapID) continue;
			        var newChunk = new TileChunk(here);
			        // The cell's own value becomes both the chunk's terrainID and the id the flood
			        // fill matches.
			        newChunk.extractChunk( mapX, mapY, remainingMap, transitionMap, here );
				    chunkArray.Add( newChunk );
					count += newChunk.tiles.Count;
				}
			}

			return chunkArray;
		}
		
		/// <summary>
		/// Depth-first fill with an explicit stack; it reads through localGet, marks visited cells
		/// -1 and appends them to result in visit order.
		/// </summary>
		protected static void flood( Array2D<int> map, int x, int y, int id, List<Cell> result) {
			Stack<Cell> nextCells = new Stack<Cell>();
			var anchor = Cell.GetCell( x, y );
			while ( anchor != null ) {
			    if ( map.localGet( anchor.X, anchor.Y ) == id ) { // processing current square
                    result.Add( anchor );
				    map.set( anchor.X, anchor.Y, -1 ); // mark square
				    // Neighbours are pushed without checking; non-matching or already marked cells
				    // are dropped by the id test when popped, so each matching cell is added once.
				    nextCells.Push( Cell.GetCell( anchor.X-1, anchor.Y ) ); // push next square onto stack
				    nextCells.Push( Cell.GetCell( anchor.X, anchor.Y-1 ) );
				    nextCells.Push( Cell.GetCell( anchor.X, anchor.Y+1 ) );
				    nextCells.Push( Cell.GetCell( anchor.X+1, anchor.Y ) );
				}
				anchor = nextCells.Count > 0 ? nextCells.Pop() : null; // select next square and pop it from stack; ends while when stack is empty
		    }
		}
    }
}
