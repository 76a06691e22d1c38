/*
 * RepellentFlag gives each kind its own bit, so kinds can be combined with OR; ReserveFlag defines
 * a single bit.
 */
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using UnityEngine;

namespace GalsaNia.Quatatia.Terrain.Navigation
{
	public enum RepellentFlag
    {
        None = 0x0,
        Enemies = 0x1,
        Placement = 0x2,
        Animals = 0x4
    }

    public enum ReserveFlag
    {
        animal = 0x1
    }
}
