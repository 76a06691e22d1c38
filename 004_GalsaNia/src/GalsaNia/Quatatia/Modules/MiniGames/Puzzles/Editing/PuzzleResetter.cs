/*
 * Level-editor marker for a puzzle's reset point, giving its Id and the cell under its local
 * position for PuzzleConfig to read.
 */
using GalsaNia.Core.Game;
using GalsaNia.TerrainCreation.LevelEditor;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Editing
{
    public class PuzzleResetter : SnappableObject
    {
        public string Id;

        public Cell Position
        {
            get { return transform.localPosition.FromWorldCell(); }
        }

        // Used for editing only
        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position + new Vector3(.5f, 0.0f, -.5f), "icon_animal");
        }
    }
}
