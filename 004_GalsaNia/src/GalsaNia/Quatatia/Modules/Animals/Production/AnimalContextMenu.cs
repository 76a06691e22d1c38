/*
 * Context menu for an animal entity that shows the template's translated name and product icon and
 * plays the template sound when one is set. While the menu is open, an enclosure animal's movement
 * is locked under the ContextMenu lock type, so no new walks or idles are queued. The lock is
 * released when the menu is hidden.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Animals.Production
{
	public class AnimalContextMenu : ContextMenuBase
	{
		public Text Name;
		public Image Icon;

		protected AnimalProductionModule _animal;
		protected AnimalDataProvider _dataProvider;

		public override void Init()
		{
			base.Init();

			_animal = _entity.GetModule<AnimalProductionModule>();
			_dataProvider = _entity.GetModule<AnimalDataProvider> ();

			Name.text = _dataProvider.Template.Translation;
			Icon.sprite = _dataProvider.Template.ProductId.GetProductImageSprite();

			AgentModule agentModule = _entity.GetModule<AgentModule>();
			AnimalInEnclosureBehaviour animalInEnclosureBehaviour = agentModule != null ? agentModule.GetBehaviour<AnimalInEnclosureBehaviour>() : null;
			if (animalInEnclosureBehaviour != null)
				animalInEnclosureBehaviour.Lock(Dude.MovementLockType.ContextMenu);

			if (_dataProvider.Template.Sound != null)
				ServiceLocator.Instance.GetService<ISoundManager>().PlaySound(_dataProvider.Template.Sound);
		}

		public override void HideAndDestroy()
		{
			base.HideAndDestroy();

			// A disposed entity, such as one just collected from its enclosure, is skipped, and
			// its modules are not touched again.
			if (!_entity.Disposed)
			{
				AgentModule agentModule = _entity.GetModule<AgentModule> ();
				AnimalInEnclosureBehaviour animalInEnclosureBehaviour = agentModule != null ? agentModule.GetBehaviour<AnimalInEnclosureBehaviour> () : null;
				if (animalInEnclosureBehaviour != null)
					animalInEnclosureBehaviour.Unlock (Dude.MovementLockType.ContextMenu);
			}
		}
	}
}
