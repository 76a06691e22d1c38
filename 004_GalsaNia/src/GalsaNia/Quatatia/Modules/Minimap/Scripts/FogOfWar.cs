/*
 * Keeps a minimap fog texture in which every pixel starts as HiddenColor and the cells around
 * visited positions turn transparent. Initialize sizes the texture from the map rectangle and
 * calls InitFOW, which seeds a pending dictionary from the terrain's visit tracker. After that,
 * each DudeEnteredNewCellMessage received while enabled adds the area around the new cell.
 * DrawAndClear paints pending cells into a pixel array, records them as cleared, empties them from
 * the pending lists and uploads the array to the texture. Both dictionaries map an x coordinate to
 * the list of y values at that x.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Terrain;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Minimap.Scripts
{
	[RequireComponent ( typeof(RawImage) )]
	public class FogOfWar : MonoBehaviour
	{
		public enum FOWType
		{
			Rectangle, Circle
		}

		private RawImage _myFOW;

		public FOWType ClearingType;
		/// <summary>
		/// Half-width of the revealed area in cells; a radius of 10 spans 21 cells across the
		/// center.
		/// </summary>
		public int DiscoverRadius = 10;

		public Color HiddenColor = Color.black;
		/// <summary>
		/// When true, positions outside the texture are dropped before they enter either
		/// dictionary.
		/// </summary>
		public bool CapOverflow = true;
		private Texture2D _myTexture;

		private string _currentMapId;
		private Rect _dimensions;
		private MessageSubscriptionToken _cellToken;

		/// <summary>
		/// Cells waiting to be painted clear on the next DrawAndClear, keyed by x with a list of y
		/// values.
		/// </summary>
		private Dictionary<int, List<int>> _positionsToClearXbyY;
		/// <summary>
		/// Cells already painted clear; DrawAndClear uses it to empty matching entries from the
		/// pending dictionary.
		/// </summary>
		private Dictionary<int, List<int>> _clearedPositionsXbyY;

		public void Initialize ( Rect dimensions, string mapId )
		{
			_currentMapId = mapId;
			_myFOW = GetComponent<RawImage> ( );
			_dimensions = dimensions;
			// The rect's width and height act as inclusive maximum coordinates, so x 0 with width
			// 63 gives 64 pixels.
			var width = ( int ) ( _dimensions.width + 1 - _dimensions.x );
			var height = ( int ) ( _dimensions.height + 1 - _dimensions.y );
			_myTexture = MiscUtils.CreateEmptyTexture ( width, height );
			_myFOW.texture = _myTexture;
			// Must follow texture creation, since InitFOW reads pixels from _myTexture and
			// bounds-checks against its size.
			InitFOW ( );
		}

		private void AddNewPositionToClearingDict ( int x, int y, Dictionary<int, List<int>> clearingDict )
		{
			switch ( ClearingType )
			{
				case FOWType.Rectangle:
					// Square case queues all (2r+1)² offsets, which is 441 cells for radius 10.
					for ( var i = -DiscoverRadius ; i < DiscoverRadius + 1 ; i++ )
					{
						for ( var j = -DiscoverRadius ; j < DiscoverRadius + 1 ; j++ )
						{
							var xp = x + i;
							var yp = y + j;
							AddPositionToClearingDict ( xp, yp, clearingDict );
						}
					}
					break;

				case FOWType.Circle:
					for ( var i = -DiscoverRadius ; i < DiscoverRadius + 1 ; i++ )
					{
						for ( var j = -DiscoverRadius ; j < DiscoverRadius + 1 ; j++ )
						{
							var xp = x + i;
							var yp = y + j;
							var xd = x - xp;
							var yd = y - yp;

							// distance check
							var var_dist = xd * xd + yd * yd;
							// Keeps only offsets inside the circle: with radius 10, offset (6,8)
							// gives 100 and is kept, while (7,8) gives 113 and is skipped.
							if ( var_dist <= DiscoverRadius * DiscoverRadius )
							{
								AddPositionToClearingDict ( xp, yp, clearingDict );
							}
						}
					}
					break;
			}
		}

		private void AddPositionToClearingDict ( int x, int y, Dictionary<int, List<int>> clearingDict )
		{
			if ( CapOverflow && !InBounds ( x, y ) )
			{
				return;
			}

			List<int> yList;
			if ( !clearingDict.TryGetValue ( x, out yList ) )
			{
				yList = new List<int> ( );
				clearingDict[x] = yList;
			}

			// Keeps each y at most once per x, so overlapping reveal areas don't queue the same
			// cell twice.
			if ( !yList.Contains ( y ) )
			{
				yList.Add ( y );
			}
		}

		private void RemovePositionFromClearingDict ( int x, int y, Dictionary<int, List<int>> clearingDict )
		{
			List<int> yList;
			if ( !clearingDict.TryGetValue ( x, out yList ) )
			{
				clearingDict[x] = new List<int> ( );
			}

			if ( yList.Contains ( y ) )
			{
				yList.Remove ( y );
			}
		}

		private bool InBounds ( int x, int y )
		{
			var ipX = ( int ) ( x - _dimensions.x );
			// World y maps to rows in reverse: with _dimensions.y 0, y -1 is row 0 and y -3 is row
			// 2. ClearPosition uses the same mapping, so this check matches where pixels land.
			var ipY = ( int ) ( -( y + _dimensions.y + 1 ) );

			return ipX >= 0 && ipX < _myTexture.width && ipY >= 0 && ipY < _myTexture.height;
		}

		public void InitFOW ( )
		{
			_clearedPositionsXbyY = new Dictionary<int, List<int>> ( );

			var terrain = ServiceLocator.Instance.GetService<ITerrain> ( );
			_positionsToClearXbyY = new Dictionary<int, List<int>> ( );

			// The array is read only for its size; every entry is then overwritten with
			// HiddenColor, hiding all earlier reveals.
			var colors = _myTexture.GetPixels ( );
			for ( var i = 0 ; i < colors.Length ; i++ )
			{
				colors[i] = HiddenColor;
			}

			// Rebuilds reveals from every position the terrain has recorded as visited, which
			// needs the service to be the concrete Terrain type.
			foreach ( var keyPair in ( terrain as Terrain.Terrain ).VisitTracker.VisitedPositions )
			{
				var x = keyPair.Key;
				foreach ( var y in keyPair.Value )
				{
					AddNewPositionToClearingDict ( x, y, _positionsToClearXbyY );
				}
			}

			DrawAndClear ( colors );
		}

		private void DrawAndClear ( Color[] fillColorArray = null )
		{
			// Without an array the current texture pixels are reused, so earlier clears stay
			// visible.
			if ( fillColorArray == null )
			{
				fillColorArray = _myTexture.GetPixels ( );
			}
			foreach ( var keyPair in _positionsToClearXbyY )
			{
				var x = keyPair.Key;
				foreach ( var y in keyPair.Value )
				{
					ClearPosition ( x, y, fillColorArray );
					AddPositionToClearingDict ( x, y, _clearedPositionsXbyY );
				}
			}

			// Runs as a separate pass because removing y values from the pending lists while the
			// paint loop enumerates them would break that enumeration.
			foreach ( var keyPair in _clearedPositionsXbyY )
			{
				var x = keyPair.Key;
				foreach ( var y in keyPair.Value )
				{
					RemovePositionFromClearingDict ( x, y, _positionsToClearXbyY );
				}
			}

			// Apply uploads the changed pixels to the GPU; without it the RawImage keeps showing
			// the old fog.
			_myTexture.SetPixels ( fillColorArray );
			_myTexture.Apply ( );
		}

		public void OnDisable ( )
		{
			if ( _cellToken != null )
			{
				_cellToken.Dispose ( );
				_cellToken = null;
			}
		}

		public void OnEnable ( )
		{
			var bus = ServiceLocator.Instance.GetService<IMessageBus> ( );
			// The token is kept so OnDisable can end the subscription, so messages arriving while
			// disabled are not received.
			_cellToken = bus.Subscribe<DudeEnteredNewCellMessage> ( OnNewCell );
		}

		private void ClearPosition ( int x, int y, Color[] colors )
		{
			var ipX = ( int ) ( x - _dimensions.x );
			var ipY = ( int ) ( -( y + _dimensions.y + 1 ) );

			SetPixel ( ipX, ipY, Color.clear, _myTexture, colors );
		}

		private void SetPixel ( int x, int y, Color color, Texture2D texture )
		{
			texture.SetPixel ( x, y, color );
		}

		private void SetPixel ( int x, int y, Color color, Texture2D texture, Color[] colors )
		{
			// Row-major index matching the GetPixels layout; column 3, row 2 of a 64-wide texture
			// is index 131.
			int color_index = x + ( y * texture.width );
			if ( ( color_index >= 0 ) && ( color_index < colors.Length ) && colors[color_index] != color )
			{
				colors[color_index] = color;
			}
		}

		private void OnNewCell ( DudeEnteredNewCellMessage msg )
		{
			// Ignores cell messages that arrive before Initialize has created the texture.
			if ( _myTexture != null )
			{
				AddNewPositionToClearingDict ( msg.X, msg.Y, _positionsToClearXbyY );
				DrawAndClear ( );
			}
		}
	}
}
