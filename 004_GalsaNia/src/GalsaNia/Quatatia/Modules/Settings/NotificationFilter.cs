/*
 * Bit flags combine with |, so Miniquests | ReadyToPlay equals 3, and None (0) means no bits are
 * set.
 */
using System;
namespace GalsaNia.Quatatia.Modules.Settings
{
    [Flags]
    public enum NotificationFilter
    {
        None = 0, // 00000000,
        Miniquests = 1, // 00000001
        ReadyToPlay = 2 // 00000010
    }
}
