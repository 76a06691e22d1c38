/*
 * Bus message carrying the ILevel reached on a level-up; LevelBar redraws from it.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User.Level;

namespace GalsaNia.Quatatia.User.Messages
{
	public class LevelUp : MessageBase
	{
		public ILevel NewLevel { get; set; }

		public LevelUp(object sender, ILevel newLevel) : base(sender)
		{
			NewLevel = newLevel;
		}
	}
}
