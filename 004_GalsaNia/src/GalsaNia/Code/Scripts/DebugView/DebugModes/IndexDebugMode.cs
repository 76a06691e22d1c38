namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
    /// <summary>
    /// Overview page of the DebugView: one button per mode, in the view's current order, that
    /// switches the view to that mode. The view creates it by hand and rebuilds its options
    /// whenever it reorders the modes.
    /// </summary>
    public class IndexDebugMode : AbstractOptionsDebugMode
    {
        private readonly DebugView _debugView;

        public IndexDebugMode(DebugView debugView)
        {
            _debugView = debugView;
        }

        public override DebugViewCategory Category
        {
            get { return DebugViewCategory.Index; }
        }

        public override string Name
        {
            get { return "Index"; }
        }

        public override string Description
        {
            get { return "All debug modes; click one to open it"; }
        }

        public override int Priority
        {
            get { return 0; }
        }

        /// <summary>
        /// The first call comes from the base constructor, before _debugView is set, and adds
        /// nothing; the view rebuilds the options once all modes exist. When the modes are
        /// ordered by category, each category gets a header.
        /// </summary>
        protected override void FillOptions(OptionsCollection options)
        {
            if (_debugView == null)
            {
                return;
            }

            options.AddFilter("Filter:", null);

            bool byCategory = _debugView.Order == DebugView.OrderType.Category;
            DebugViewCategory? lastCategory = null;
            foreach (AbstractDebugMode mode in _debugView.Modes)
            {
                if (mode == this)
                {
                    continue;
                }

                if (byCategory && mode.Category != lastCategory)
                {
                    options.AddHeader("---- " + mode.Category + " ----");
                    lastCategory = mode.Category;
                }

                AbstractDebugMode target = mode;
                options.AddOption(mode.Name, () => _debugView.SetMode(target));
            }
        }
    }
}
