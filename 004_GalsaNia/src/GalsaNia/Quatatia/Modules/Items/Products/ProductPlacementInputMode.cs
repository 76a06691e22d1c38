using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Input;

namespace GalsaNia.Quatatia.Modules.Items.Products
{
    public class ProductPlacementInputMode : InputMode
    {
        public override bool ShouldScrollAtBorder
        {
            get
            {
                return true;
            }
        }

        // The mode holds no state of its own, so, as in the default mode, starting, committing,
        // cancelling and cleaning up have nothing to do.
        public override void Start()
        {
        }

        protected override void CommitInternal()
        {
        }

        protected override void CancelInternal()
        {
        }

        protected override void CleanUp()
        {
        }

        /// <summary>
        /// Placement ends as soon as the pointer is released.
        /// </summary>
        public override void SetDown(bool down, Cell cell)
        {
            base.SetDown(down, cell);
            if (!down)
            {
                Cancel();
            }
        }
    }
}
