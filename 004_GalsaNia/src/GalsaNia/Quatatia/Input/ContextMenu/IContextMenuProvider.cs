/*
 * A provider gives a context menu Type and an AvoidContextMenuWhenHandled flag.
 */
using System;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
    public interface IContextMenuProvider
    {
        bool AvoidContextMenuWhenHandled { get; }
        Type ContextMenu { get; }
    }
}
