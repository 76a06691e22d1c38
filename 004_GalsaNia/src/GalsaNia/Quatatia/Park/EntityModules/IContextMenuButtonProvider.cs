/*
 * Returns a sequence of ContextMenuButtonConfig entries.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Input.ContextMenu;

namespace GalsaNia.Quatatia.Park.EntityModules
{
    public interface IContextMenuButtonProvider
    {
        IEnumerable<ContextMenuButtonConfig> GetButtonConfig();
    }
}
