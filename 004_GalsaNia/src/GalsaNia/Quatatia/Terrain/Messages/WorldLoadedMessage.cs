/*
 * Message-bus payload holding a World, a DestoryOld flag taken from the destroyOld argument, and
 * integer x, y and z offsets, all fixed at construction behind private setters.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Terrain.Messages {
	public class WorldLoadedMessage : MessageBase {
		public WorldLoadedMessage(object sender, World world, bool destroyOld, int offsetX, int offsetY, int offsetZ) : base(sender) { World = world; DestoryOld = destroyOld; OffsetX = offsetX; OffsetY = offsetY; OffsetZ = offsetZ; }

		public World World { get; private set; }

		public bool DestoryOld { get; private set; }

		public int OffsetX { get; private set; }

		public int OffsetY { get; private set; }

		public int OffsetZ { get; private set; }
	}
}
