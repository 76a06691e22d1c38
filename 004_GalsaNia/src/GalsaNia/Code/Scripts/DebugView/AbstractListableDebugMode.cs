/*
 * Generic base for debug modes that browse a list of reference-type items with one item selected
 * at a time. Subclasses fill _myList in UpdateList, narrow it with Filter, and render the current
 * item through GetSelectedName and DrawSelected. PrintStaticContent draws a filter field. Whenever
 * its text differs from the last applied filter, the cached filtered list is dropped and rebuilt
 * lazily, and the selection is kept inside it. The previous and next buttons step through the
 * filtered list and wrap around at either end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView
{
    [Browsable(false)]
    public abstract class AbstractListableDebugMode<T> : AbstractDebugMode where T : class
    {
        #region Fields
        /// <summary>
        /// List of all objects
        /// </summary>
        protected List<T> _myList = new List<T>();

        /// <summary>
        /// currently selected object
        /// </summary>
        protected T _selected;

        /// <summary>
        /// Filter for the strings
        /// </summary>
        protected string _filter = String.Empty;
        /// <summary>
        /// Lazily built subset of _myList that passes Filter; null marks it stale, and the next
        /// read of filtered rebuilds it.
        /// </summary>
        private List<T> _filtered = null;

        /// <summary>
        /// Filter text last applied to _filtered; comparing it with _filter on each draw detects
        /// edits in the text field.
        /// </summary>
        private string _oldFilter = String.Empty;
        #endregion

        /// <summary>
        /// Runs UpdateList so the mode starts with a selection, which is the first list item or
        /// null for an empty list.
        /// </summary>
        public AbstractListableDebugMode()
        {
            UpdateList();
        }

        public override string Name
        {
            get
            {
                return "List of things";
            }
        }

        public override string Description
        {
            get
            {
                return "Allows you to easily make a listable mode";
            }
        }

        public override int Priority
        {
            get
            {
                return 1000;
            }
        }

        /// <summary>
        /// Every selection change passes through here; it is virtual so subclasses can react to a
        /// new or null selection.
        /// </summary>
        protected virtual void SetSelected(T select)
        {
            _selected = select;
        }

        private List<T> filtered
        {
            get
            {
                if (_filtered == null)
                {
                    // _myList is protected and can be reassigned by subclasses, so a null list
                    // yields an empty result instead of throwing.
                    if (_myList != null)
                    {
                        _filtered = _myList.Where(each => Filter(each)).ToList();
                    }
                    else
                    {
                        _filtered = new List<T>();
                    }
                }

                return _filtered;
            }
        }

        #region DebugMode
        public override void Show()
        {
            base.Show();
            // Refreshes the source list each time the mode is shown and marks the cached filter
            // result and the filter stale, so both are applied again to the new list.
            UpdateList();
            _filtered = null;
            _oldFilter = null;
        }

        protected virtual bool Filter(T filterObj)
        {
            return true;
        }

        protected virtual void UpdateList()
        {
            // The default only reselects the first item, or null on an empty list; overrides are
            // where the list contents get replaced.
            SetSelected(_myList.FirstOrDefault());
        }

        public override void PrintStaticContent()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Filter:");
            _filter = GUILayout.TextField(_filter);
            if (_filter != _oldFilter)
            {
                _filtered = null;
                _oldFilter = _filter;

                // An empty result clears the selection so no item hidden by the filter is drawn.
                if (filtered.Count == 0)
                {
                    SetSelected(null);
                }
                else
                    // Beim filtern muss man ggf. jetzt neu auswählen!
                    if (filtered.IndexOf(_selected) < 0)
                    {
                        SetSelected(filtered[0]);
                    }
            }
            GUILayout.EndHorizontal();
            GUILayout.Label("Auswahlen:" + filtered.Count);

            if (_selected != null)
            {
                GUILayout.BeginHorizontal();

                // Adding Count before subtracting keeps the dividend non-negative, because C# %
                // keeps the sign of the left operand: with 3 items and index 0, (0 + 3 - 1) % 3 =
                // 2 wraps to the last item instead of giving -1.
                if (GUILayout.Button("<", GUILayout.Width(20)))
                {
                    SetSelected(filtered[(filtered.IndexOf(_selected) + filtered.Count - 1) % filtered.Count]);
                }
                // The number shown is the zero-based position within the filtered list, not within
                // _myList.
                GUILayout.Label(filtered.IndexOf(_selected) + ") " + GetSelectedName());
                GUILayout.FlexibleSpace();
                if (GUILayout.Button(">", GUILayout.Width(20)))
                {
                    // Wraps forward: with 3 items and index 2, (2 + 1) % 3 = 0 returns to the
                    // first item.
                    SetSelected(filtered[(filtered.IndexOf(_selected) + 1) % filtered.Count]);
                }
                GUILayout.EndHorizontal();
            }
        }

        public override void PrintScrollViewContent()
        {
            if (_selected != null)
            {
                DrawSelected();
            }
        }

        protected virtual void DrawSelected()
        {
        }

        protected virtual string GetSelectedName()
        {
            return "Dummy";
        }
        #endregion
    }
}
