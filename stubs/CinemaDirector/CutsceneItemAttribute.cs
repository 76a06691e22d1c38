// Stands in for Cinema Director: CutsceneItemAttribute, which files an item under a category and label in the editor's menus.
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
            Category = category;
            Label = label;
            Genres = genres as Array;
        }

        public string Category { get; private set; }
        public string Label { get; private set; }
        public Array Genres { get; private set; }
    }
}
