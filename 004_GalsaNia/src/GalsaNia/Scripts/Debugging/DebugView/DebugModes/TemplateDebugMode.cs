/*
 * Listing panel that collects template-like data from several sources into named containers and
 * shows the selected container's entries as JSON. UpdateList builds one container per entity
 * factory, then one each for special offer templates, payment configs, store product summaries and
 * quest templates, and selects the first container. The list filter matches on container names,
 * and DrawSelected serializes every entry of the selected container on each pass.
 * TemplateDebuggingContainer is a plain holder that pairs a name with a list of objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Scripts.Debugging.DebugView.DebugModes;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Payment.SpecialOffers;
using UnityEngine;
using UnityEngine.Purchasing;
using GalsaNia.Core.Service;
using static GalsaNia.Core.WebServices.RemoteServices;
using Alvario.Modules.Core;
using Alvario.Modules.Payment;

namespace GalsaNia.Scripts.Debugging.DebugView.DebugModes
{
	public class TemplateDebuggingContainer
	{
		public string Name { get; set; }


		private List<object> _templates;

		public TemplateDebuggingContainer()
		{
		}


		/// <summary>
		/// The getter creates an empty list on first read and again after a null assignment, so
		/// callers never receive null.
		/// </summary>
		public List<object> Templates
		{
			get
			{
				if (_templates == null)
				{
					_templates = new List<object>();
				}

				return _templates;
			}
			set { _templates = value; }
		}


	}
}

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class TemplateDebugMode : AbstractListableDebugMode<TemplateDebuggingContainer>
	{
		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.Listing; }
		}

		private EnsuredService<IFactoryManager> _manager = new EnsuredService<IFactoryManager>();

		private EnsuredService<ISpecialOffersManager> _specialOffers = new EnsuredService<ISpecialOffersManager>();

		public TemplateDebugMode()
		{
		}

		public override string Name
		{
			get { return "Templates"; }
		}

		public override string Description
		{
			get { return "Allows you to see the current templates for VOParkObjects"; }
		}

		public override int Priority
		{
			get { return 104; }
		}

		public override void Show()
		{
			base.Show();
		}

		protected override void UpdateList()
		{
			_myList.Clear();
			// Nothing is rebuilt until both the factory manager and the special offers manager are
			// available, and until then the list stays cleared.
			if (this._manager.Ensured && _specialOffers.Ensured)
			{
				this._myList = new List<TemplateDebuggingContainer>();


				foreach (IQuataTiaEntityFactory factory in this._manager.Service.Factories)
				{
					TemplateDebuggingContainer container = new TemplateDebuggingContainer();
					// Containers are named after the factory's runtime type, so the name filter
					// works on class names.
					container.Name = factory.GetType().Name;
					container.Templates = factory.GetTemplates().Cast<object>().ToList();

					this._myList.Add(container);
				}

				TemplateDebuggingContainer specialOffersContainer = new TemplateDebuggingContainer();
				specialOffersContainer.Name = (_specialOffers.Service.GetType()).Name;

				// Templates is read through the concrete SpecialOffersManager; when it is null,
				// the container keeps its lazily created empty list.
				if ((_specialOffers.Service as SpecialOffersManager).Templates != null)
				{
					specialOffersContainer.Templates = (_specialOffers.Service as SpecialOffersManager)
						.Templates.Cast<object>()
						.ToList();
				}


				this._myList.Add(specialOffersContainer);

				//payment configs
				PaymentModule paymentModule = ModuleManager.GetModule<PaymentModule>();
				TemplateDebuggingContainer paymentContainer = new TemplateDebuggingContainer();
				paymentContainer.Name = (paymentModule).GetType().Name;
				paymentContainer.Templates =
					ModuleManager.GetModule<PaymentModule>().GetPaymentConfigs().Cast<object>().ToList();


				this._myList.Add(paymentContainer);

				//Product

				TemplateDebuggingContainer productContainer = new TemplateDebuggingContainer();
				productContainer.Name = "PaymentProducts from paymentModule.GetProduct";
				List<object> products = new List<object>();
				// Each config becomes a string such as "PackageId:p1, Titel:Gems, Price:0.99",
				// built from the store product's localized metadata.
				foreach (VOPaymentConfig config in ModuleManager.GetModule<PaymentModule>().GetPaymentConfigs())
				{
					Product p = paymentModule.GetProduct(config.PackageId);
					products.Add(
						string.Format("PackageId:{0}, Titel:{1}, Price:{2}", config.PackageId, p.metadata.localizedTitle,
							p.metadata.localizedPriceString));
				}

				productContainer.Templates = products;
				this._myList.Add(productContainer);
				
				//Quest Templates
				
				TemplateDebuggingContainer questContainer = new TemplateDebuggingContainer();
				questContainer.Name = "QuestTemplates";
				questContainer.Templates = (ServiceLocator.Instance.GetService<ITaskManager>() as TaskManager).GetTemplates().Cast<object>().ToList();
				this._myList.Add(questContainer);
				

				// This branch always adds the special offers container, so FirstOrDefault is never
				// null here; with no factories, the special offers container is the one selected.
				this.SetSelected(this._myList.FirstOrDefault());
			}
		}


		protected override bool Filter(TemplateDebuggingContainer filterObj)
		{
			// Null entries are excluded before any name test.
			if (filterObj == null)
			{
				return false;
			}

			return filterObj.Name.Contains(_filter);
		}

		public override void PrintStaticContent()
		{
			base.PrintStaticContent();
		}

		public override void PrintScrollViewContent()
		{
			base.PrintScrollViewContent();
		}

		protected override void DrawSelected()
		{
			if (this._selected != null)
			{
				foreach (object o in this._selected.Templates)
				{
					// Each entry is serialized again on every GUI pass and shown as a label of its
					// own.
					String json = Converter.SerializeObject(o);
					GUILayout.Label(json, DebugView.LABEL_STYLE);
				}
			}
		}

		protected override String GetSelectedName()
		{
			// "---" is shown when nothing is selected.
			return this._selected != null ? this._selected.Name : "---";
		}
	}
}
