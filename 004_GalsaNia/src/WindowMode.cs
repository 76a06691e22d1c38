/*
 * Combinable uint window flags; for example, 3 means ShowOverlay plus ShowBalance.
 */
using System;

[Flags]
public enum WindowMode : uint
{
    None = 0,
    ShowOverlay = 1,
    ShowBalance = 2,
    ShowInventory = 4,
    DisableInput = 8,
    ShowPremium = 16
}
