/*
 * Carries the loaded level's GameObject in a readonly field set at construction.
 */
namespace GalsaNia.Quatatia.Park.Messages{

	using GalsaNia.Core.Messages;
	using UnityEngine;

	public class LevelLoadedMessage : MessageBase {
		 
		public readonly GameObject Level;
		
		public LevelLoadedMessage(object sender, GameObject level) : base(sender) {
			Level = level;
		}
	}
}
