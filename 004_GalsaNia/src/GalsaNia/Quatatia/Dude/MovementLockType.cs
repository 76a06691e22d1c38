/*
 * Power-of-two lock flags that combine bitwise; for example, Trigger | Dialogue gives 2 + 64 = 66,
 * and None = 0 means no lock.
 */
using System;

namespace GalsaNia.Quatatia.Dude
{
	[Flags]
	public enum MovementLockType
	{
		 None = 0
		,ContextMenu = 1
		,Trigger = 2
		,Warehouse = 4
		,Fishing = 8
		,Building = 16
		,Inactive = 32
		,Dialogue = 64
		,Dead = 128
		,Animation = 256
	}
}
