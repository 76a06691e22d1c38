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
