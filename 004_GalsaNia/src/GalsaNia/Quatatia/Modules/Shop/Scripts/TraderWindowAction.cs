/*
 * Declares a window action type for the trader that derives from BaseWindowAction and adds no
 * members of its own.
 */
using GalsaNia.Quatatia.Modules.Windows;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Shop.Scripts
{
    public class TraderWindowAction :  BaseWindowAction
    {
    }
}
