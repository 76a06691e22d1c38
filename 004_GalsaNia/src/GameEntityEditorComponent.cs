/*
 * Editor-only helper that, while its object is selected, draws a half-transparent white gizmo on
 * each cell the linked entity occupies.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using UnityEngine;

public class GameEntityEditorComponent : MonoBehaviour
{
    private GameEntity _subject;

    public GameEntity Subject
    {
        set { _subject = value; }
    }

    public Cell Position
    {
        get { return _subject.Spatial.Cell; }
    }

    public void OnDrawGizmosSelected()
    {
        if (_subject == null || _subject.Spatial == null)
            return;

        CellSet occupied = _subject.Spatial.OccupiedCells;

        if (occupied == null)
            return;

        var color = new Color(1f, 1f, 1f, 0.5f);

        foreach (Cell cell in occupied)
        {
            cell.DrawGizmo(color);
        }
    }
}
