/*
 * Picks the next animation for an animal from the candidates an auto-animation controller offers.
 * A candidate whose target state matches the animal's production state is returned at once.
 * Otherwise one candidate is drawn by weight from each candidate's "chance" property, using a
 * static list that every instance shares and that is cleared on each call.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using GalsaNia.Quatatia.Modules.Animals.Park;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Animals
{
	public class AnimalAnimationFilter : IAutoAnimationFilter
	{
		private AnimalDataProvider _animal;

		public AnimalAnimationFilter(AnimalDataProvider animal)
		{
			_animal = animal;
		}

		private static List<AutoAnimationAnimConfig> _filteredAnims = new List<AutoAnimationAnimConfig>();

		public AutoAnimationAnimConfig FilterAnimations(AutoAnimationController sender, IEnumerable<AutoAnimationAnimConfig> animations)
		{
			_filteredAnims.Clear();
			float sumChances = 0f;
			for (int i = 0; i < animations.Count(); i++)
			{
				AutoAnimationAnimConfig animCfg = animations.ElementAt( i );
				if (animCfg.TargetSate == "production" && _animal.Data.CompletionTime != null ||
					animCfg.TargetSate == "default" && _animal.Data.CompletionTime == null)
				{
					return animCfg;
				}
				_filteredAnims.Add(animCfg);
				sumChances += animCfg.Properties.GetProperty<float>("chance");
			}
			
			// Weighted draw example: with chances 1 and 3 the sum is 4, and a roll of 2.5 leaves
			// 1.5 after the first candidate and -1.5 after the second, so the second is returned.
			// A zero total returns null.
			if (sumChances > 0)
			{
				float sum = UnityEngine.Random.Range(0, sumChances);
				for( int i = 0; i < _filteredAnims.Count; i++ )
				{
					var anim = _filteredAnims[i];
					sum -= anim.Properties.GetProperty<float>("chance");
					if (sum <= 0) return anim;
				}
			}
			
			return null;
		}
	}
}
