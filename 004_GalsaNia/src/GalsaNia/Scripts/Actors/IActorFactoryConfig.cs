/*
 * Factory config offering lists of hair, skin and cloth colours.
 */
using GalsaNia.Core.Game;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Scripts.Actors
{
	public interface IActorFactoryConfig
	{
		IList<Color> HairColors { get; }
		IList<Color> SkinColors { get; }
		IList<Color> ClothColors { get; }
	}
}
