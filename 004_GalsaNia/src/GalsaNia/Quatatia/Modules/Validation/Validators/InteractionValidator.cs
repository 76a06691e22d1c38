/*
 * Checks that every building entity carrying an EntityInteractionModule has at least one
 * interaction point. GetElementsToTest gathers the modules from the current instance's building
 * entities, and ValidateElement applies the rule. DrawFailed turns a failing module into a
 * readable label for the report.
 */
using Galsania.Quatatia.Modules.Validation.Validators;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Interaction;
using GalsaNia.Quatatia.Modules.Validation;
using GalsaNia.Quatatia.Park;

namespace Galsania.Quatatia.Modules.Validation.Validators
{
	public class InteractionValidator : AbstractValidator<EntityInteractionModule>
	{
        /// <summary>
        /// Always reports ready.
        /// </summary>
        protected override bool IsInitialized()
        {
            return true;
        }

        public override string DrawFailed (EntityInteractionModule element)
		{
			// The label falls back in order: "No Owner", then the park object template id if the
			// owner has a ParkObjectDataProvider, else "failed to resolve".
			if (element.Owner == null)
			{
				return "No Owner";
			}
				
			if(element.Owner.HasModule<ParkObjectDataProvider>())
			{
				return (string)element.Owner.GetModule<ParkObjectDataProvider>().Template.Id;
			}
			return "failed to resolve";
		}

		public override bool ValidateElement (EntityInteractionModule element)
		{
			// Null and empty point collections both fail. Count() enumerates the whole collection.
			return element.InteractionPoints != null && element.InteractionPoints.Count() > 0;
		}

		public override List<EntityInteractionModule> GetElementsToTest ()
		{
			List<EntityInteractionModule> interactions = new List<EntityInteractionModule> ();
			IEnumerable<GalsaNia.Core.Game.Entities.GameEntity> entities = ServiceLocator.Instance.GetService<IInstanceManager> ().Current.EntityManager.GetEntitiesOfType (GameEntityTypeStone.BUILDINGS);
			foreach (GalsaNia.Core.Game.Entities.GameEntity entity in entities) {
				// Buildings without the module are skipped rather than counted as failures.
				if (entity.HasModule<EntityInteractionModule> ()) {
					interactions.Add (entity.GetModule<EntityInteractionModule> ());
				}
			}
			return interactions;
		}

		protected override string GetName ()
		{
			return "Entity Interaction Points";
		}
	}
}
