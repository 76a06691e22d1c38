using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView
{
    /// <summary>
    /// Generic base for debug modes that draw every item of a list that passes a text filter,
    /// one row per item.
    /// </summary>
    [Browsable(false)]
    public abstract class AbstractListDebugMode<T> : AbstractDebugMode
    {
        #region Fields
        /// <summary>
        /// List of all objects, set by UpdateList
        /// </summary>
        protected IEnumerable<T> _myList = new List<T>();

        /// <summary>
        /// Filter text, typed in the static content
        /// </summary>
        protected string _filter = String.Empty;
        #endregion

        /// <summary>
        /// Modes that give no priority of their own sort after those that do.
        /// </summary>
        public override int Priority
        {
            get
            {
                return 1000;
            }
        }

        #region DebugMode
        /// <summary>
        /// Refreshes the list each time the mode is shown.
        /// </summary>
        public override void Show()
        {
            base.Show();
            UpdateList();
        }

        /// <summary>
        /// Fills _myList; it may keep the old list while its source is not available.
        /// </summary>
        protected abstract void UpdateList();

        /// <summary>
        /// Draws the row of one item.
        /// </summary>
        protected abstract void Draw(T t);

        protected virtual bool Filter(T filterObj)
        {
            return true;
        }

        public override void PrintStaticContent()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Filter:");
            _filter = GUILayout.TextField(_filter);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Draws the items that pass the filter; the list is copied first, so a Draw that changes
        /// the list does not break the pass.
        /// </summary>
        public override void PrintScrollViewContent()
        {
            if (_myList == null)
            {
                return;
            }

            foreach (T each in _myList.Where(each => Filter(each)).ToList())
            {
                Draw(each);
            }
        }
        #endregion
    }
}
