/*
 * Adapts enclosure template and instance data for the park object base and names the create and
 * update actions. It serves the unlock flow with the lock flag and the template price, and serves
 * the shadow check with the user's extensions.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Modules.Items;
using GalsaNia.Quatatia.Modules.Unlock;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Quatatia.Modules.Enclosures {
	public class EnclosureDataProvider : ParkObjectDataProvider<VOEnclosureTemplate, VOEnclosure>, IShadowInfluenced, IUnlockable
	{
		private IExtensionManager _extensions;

		public EnclosureDataProvider(GameEntity owner, VOEnclosureTemplate template, VOEnclosure enclosure, IBatchManager executionBatchManager, IExtensionManager extensions) : base(owner, template, enclosure, GameEntityTypeStone.ENCLOSURES, executionBatchManager)
		{
			createAction = "createEnclosure";
			updateAction = "updateEnclosure";
			
			_extensions = extensions;
		}

		#region IUnlockable implementation

		public bool Locked      
		{ 
			get { return data.Locked; } 
			set { data.Locked = value; } 
		}

		public IBasePrice UnlockPrice
		{
			get { return template.Price; }
		}

		public void PlayEffect()
		{
			
		}

		#endregion

		#region IShadowInfluenced implementation

		/// <summary>
		/// True as soon as one listed extension is missing from the user's extensions; a null or
		/// empty list, or one the user fully owns, gives false.
		/// </summary>
		public bool InShadows
		{
			get 
			{
				if(data.extension_ids != null)
				{
					foreach(var extensionId in data.extension_ids)
					{
						if(!_extensions.HasUserExtension(extensionId))
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		#endregion
	}
}
