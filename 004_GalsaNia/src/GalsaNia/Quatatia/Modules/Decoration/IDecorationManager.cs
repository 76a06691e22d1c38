/*
 * Decoration contract: ChangeDecorationValue takes a float change, and CurrentDecoValue reads the
 * current value.
 */
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Modules.Decoration;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Decoration
{
    public interface IDecorationManager
    {
        void ChangeDecorationValue(float change);
        float CurrentDecoValue { get;  }
    }
}
