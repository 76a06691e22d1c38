/*
 * Combinable popup flags; Default and None are both zero, so they are equal.
 */
using System;

[Flags]
public enum PopupFlag
{
    Default = 0,
    None = 0,
    HideEveryWhere = 1,
    ForeignPark = 2,
    LoadingScreen = 4,
    Queue = 16,
    DontReEnque = 8
}
