/*
 * Message-bus payload holding a LevelInfo and a DestroyOtherLevels flag, both set once in the
 * constructor and read-only afterwards.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Terrain.Messages {
	class LoadLevelMessage : MessageBase
	{
		public LoadLevelMessage(object sender, LevelInfo level, bool destroyOtherLevels) : base(sender)
		{
			Level = level;
			DestroyOtherLevels = destroyOtherLevels;
		}

		public LevelInfo Level { get; private set; }

		public bool DestroyOtherLevels { get; private set; }
	}
}
