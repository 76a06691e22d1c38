/*
 * Supplies icons as an enumerable of strings.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public interface IIconProvider
    {
        IEnumerable<string> GetIcons();
    }
}
