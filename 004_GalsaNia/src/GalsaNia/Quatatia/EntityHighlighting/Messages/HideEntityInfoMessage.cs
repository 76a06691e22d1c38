using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.EntityHighlighting.Messages
{
	/// <summary>
	/// Message to hide the given entity info ui component
	/// </summary>
	public class HideEntityInfoMessage : MessageBase
	{
		/// <summary>
		/// Names the entity whose info panel should close; other panels stay open.
		/// </summary>
		public HideEntityInfoMessage(object sender, GameEntity entity) : base(sender)
		{
			Entity = entity;
		}

		/// <summary>
		/// The entity whoes info should be hidden.
		/// </summary>
		public GameEntity Entity
		{
			get; set;
		}
	}
}
