/*
 * Base for debug modes whose whole content is an OptionsCollection that subclasses populate in
 * FillOptions. The collection is filled at construction and refilled after clearing in
 * RebuildOptions. It is updated per frame only while the mode is active and the view is enabled,
 * and it draws only the scroll area.
 */
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView
{
    public abstract class AbstractOptionsDebugMode : AbstractDebugMode
    {
        protected abstract void FillOptions(OptionsCollection options);

        private OptionsCollection _options;

        public AbstractOptionsDebugMode() : base()
        {
            _options = new OptionsCollection();
            FillOptions(_options);
        }

        public string CurrentGroup { get { return _options.CurrentGroup; } }

        public void RebuildOptions()
        {
            _options.Clear();
            FillOptions(_options);
        }

        public override void Update(bool viewEnabled)
        {
            base.Update(viewEnabled);
            if (_active && viewEnabled)
            {
                _options.Update();
            }
        }

        public override void PrintStaticContent()
        {}

        public override void PrintScrollViewContent()
        {
            _options.PrintScrollViewContent();
        }
    }
}
