// Stands in for Cinema Director: CutsceneItemAttribute, which files an item under a category and label in the editor's menus (there is no editor here).
using System;

namespace CinemaDirector
{
    /// <summary>
    /// genres is an array of the game's CinemaDirector.CutsceneItemGenre (that enum ships with the
    /// game, so it is taken as an object here).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CutsceneItemAttribute : Attribute
    {
        public CutsceneItemAttribute(string category, string label, object genres)
        {
        }
    }
}
