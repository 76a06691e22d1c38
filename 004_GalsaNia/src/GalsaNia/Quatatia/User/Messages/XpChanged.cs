/*
 * Bus message for an XP change, carrying old and new XP plus the current level info; LevelBar
 * redraws from LevelInfo.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User.Level;

namespace GalsaNia.Quatatia.User.Messages
{
	public class XpChanged : MessageBase
	{
		public long OldXp { get; set; }
		public long NewXp { get; set; }
		public ILevel LevelInfo { get; set; }

		public XpChanged( object sender, long oldXp, long newXp, ILevel levelInfo ) : base( sender )
		{
			OldXp = oldXp;
			NewXp = newXp;
			LevelInfo = levelInfo;
		}
	}
}
