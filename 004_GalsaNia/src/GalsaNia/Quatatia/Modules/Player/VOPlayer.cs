/*
 * Player data record holding gender and a stored cell position. TempGender is static and shared by
 * every instance.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park; 

namespace GalsaNia.Quatatia.Modules.Player {
	public class VOPlayer : IPlayer {
		public static Gender? TempGender { get; set; }

		public Gender Gender { get; set; }

		public int cell_x { get; set; }

		public int cell_y { get; set; }

		public float cell_z { get; set; }
	}
}
