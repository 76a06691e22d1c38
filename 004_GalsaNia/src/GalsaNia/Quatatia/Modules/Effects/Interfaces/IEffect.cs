/*
 * Effect contract: Start, plus registration of an OnEffectDone callback.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects.Interfaces
{
	public interface IEffect
	{
		void Start ();
		void SetOnDoneCallback (OnEffectDone onDone);
	}
}
