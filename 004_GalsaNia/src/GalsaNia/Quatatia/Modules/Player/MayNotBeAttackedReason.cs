/*
 * Reasons that block attacks on the player; members take implicit values 0 to 13 in declaration
 * order.
 */
using System;

namespace GalsaNia.Quatatia.Modules.Player
{
	public enum MayNotBeAttackedReason
	{
		OpenWindow,
		OpenPopup,
		PlayingAnimation,
		OpenContextMenu,
		DisplayingTip,
		PlayerDeath,
		BuyExtension,
		OpenNotification,
		Cutscene,
		Fishing,
		PuzzleTile,
        /// <summary>
        /// SafeZone still holds value 11, so removing it would renumber Invulnerable and
        /// DialoguePlaying.
        /// </summary>
        [Obsolete("Use NavigationNode.IsRepelling() instead")]
        SafeZone,
        Invulnerable,
        DialoguePlaying,

    }
}
