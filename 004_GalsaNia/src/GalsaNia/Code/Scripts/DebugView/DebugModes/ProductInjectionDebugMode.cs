/*
 * Lists every product template as a button; clicking one injects that product into the inventory
 * through a DebugCommand, using the amount typed in the static area. The base list mode calls
 * UpdateList, Filter and Draw. UpdateList keeps the previous list while the product manager is not
 * ensured.
 */
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Maintenance.Debug;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class ProductInjectionDebugmode : AbstractListDebugMode<IProductTemplate>
	{
		private EnsuredService<IProductManager> _repository = new EnsuredService<IProductManager>();
		private EnsuredService<IInventoryManager> _inventory=new EnsuredService<IInventoryManager>();
		private string _amount="1";

		public ProductInjectionDebugmode()
		{
			
		}

		public override DebugViewCategory Category { get { return DebugViewCategory.QuickPlay;} }
		public override string Name { get { return "Product Injection"; } }
		public override string Description { get { return "Complete list of products...click on one to add to the inventory (when debug is enabled)"; } }
		public override int Priority { get { return 70; } }

		

		protected override void UpdateList()
		{
			if (_repository.Ensured)
			{
				// The list is rebuilt from the concrete ProductManager's templates, replacing the
				// old list object rather than refilling it.
				_myList = (_repository.Service as ProductManager).GetTemplates().ToList();
			}
		}

		public override void PrintStaticContent()
		{
			base.PrintStaticContent();

			GUILayout.Label("Amount");
			_amount=GUILayout.TextField(_amount);
		}

		protected override void Draw(IProductTemplate t)
		{
			if (GUILayout.Button(t.Id.ToString(), BUTTON_STYLE))
			{
				int amount;
				// The amount must be a whole number. Anything else, such as "2.5" or an empty
				// field, falls back to 1.
				if (!int.TryParse(_amount, out amount))
				{
					amount = 1;
				}

				DebugCommand command = new DebugCommand(new InjectProductVariation(t.Id, amount));
				command.Execute();
				
			}
		}

		protected override bool Filter(IProductTemplate filterObj)
		{
			// string.Contains is an ordinal, case-sensitive substring test, so the filter "Wood"
			// does not match an id that contains only "wood".
			return filterObj.Id.Value.Contains(_filter);
		}
	}
}
