/*
 * Listing panel that inspects the trader service: its current offers and trades, the product pools
 * it draws from, and a test that builds a fresh offer set from a typed seed.
 * PrintScrollViewContent runs the three drawing helpers in order, and only once the trader service
 * is available. The toggle flags persist between GUI passes, so each section stays open or closed.
 * Offers created by the seed test stay on screen until the next successful creation.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Trader;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class TraderDebugMode : AbstractDebugMode
	{
		private string _filter = string.Empty;
		private bool _showTrades;
		private bool _showOffers;
		private bool _showChoose;
		private bool _showSpecial;
		private int _seed;
		private string _seedstring = string.Empty;
		private int _rerolls;
		private List<VOTraderOffer> _createdNewOffers;

		private EnsuredService<ITraderManager> _trader = new EnsuredService<ITraderManager>();

		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.Listing; }
		}

		public override string Name
		{
			get { return "Trader"; }
		}

		public override string Description
		{
			get { return "Debug the trader"; }
		}

		public override int Priority
		{
			get { return 101; }
		}

		public override void Show()
		{
			base.Show();
		}

		public override void Update(bool viewEnabled)
		{
			base.Update(viewEnabled);
		}

		private void DrawTraderItems(IEnumerable<ITraderItem> items)
		{
			foreach (ITraderItem offer in items)
			{
				GUILayout.Label("-" + offer.ProductId);
			}
		}

		private void DrawTradesAndOffers()
		{
			if (GUILayout.Button(_showOffers ? "Hide offers" : "Show offers"))
			{
				_showOffers = !_showOffers;
			}

			if (_showOffers)
			{
				// The query casts each returned element to ITraderItem, as Cast would, so offers
				// and trades share one drawing helper.
				DrawTraderItems(from ITraderItem o in _trader.Service.GetOffers() select o);
			}

			if (GUILayout.Button(_showTrades ? "Hide trades" : "Show trades"))
			{
				_showTrades = !_showTrades;
			}

			if (_showTrades)
			{
				DrawTraderItems(from ITraderItem o in _trader.Service.GetTrades() select o);
			}
		}

		private void DrawTemplates(IEnumerable<GalsaNia.Quatatia.Modules.Items.Products.IProductTemplate> templates)
		{
			foreach (GalsaNia.Quatatia.Modules.Items.Products.IProductTemplate template in templates)
			{
				GUILayout.Label(template.Id);
			}
		}

		private void DrawInfo()
		{
			// Each BeginHorizontal must be matched by an EndHorizontal in the same pass, or
			// Unity's layout fails; here the count label and its toggle share one row.
			GUILayout.BeginHorizontal();
			IEnumerable<GalsaNia.Quatatia.Modules.Items.Products.IProductTemplate> products = _trader.Service
				.ProductsToChooseFrom();
			// Count() walks the sequence once, and DrawTemplates walks it again when the section
			// is open.
			GUILayout.Label(("Products to choose from (" + products.Count() + ")"));
			if (GUILayout.Button(_showChoose ? "-" : "+"))
			{
				_showChoose = !_showChoose;
			}

			GUILayout.EndHorizontal();
			if (_showChoose)
			{
				DrawTemplates(products);
			}

			GUILayout.BeginHorizontal();
			IEnumerable<GalsaNia.Quatatia.Modules.Items.Products.IProductTemplate> specialProducts = _trader.Service
				.SpecialProducts();
			GUILayout.Label(("Special Products (" + specialProducts.Count() + ")"));
			if (GUILayout.Button(_showSpecial ? "-" : "+"))
			{
				_showSpecial = !_showSpecial;
			}

			GUILayout.EndHorizontal();
			if (_showSpecial)
			{
				DrawTemplates(specialProducts);
			}
		}

		private void DrawRolling()
		{
			GUILayout.Label("Test offer creation");
			GUILayout.BeginHorizontal();
			GUILayout.Label("Seed:");
			_seedstring = GUILayout.TextField(_seedstring);
			GUILayout.EndHorizontal();
			int seed;
			// The button needs both a click and text that parses as an integer. With "abc"
			// TryParse fails and the click does nothing; with "42" the trader receives 42 as the
			// seed.
			if (GUILayout.Button("Create new offers") && int.TryParse(_seedstring, out seed))
			{
				_createdNewOffers = _trader.Service.CreateOffers(seed, false);
			}

			// The stored offers are drawn on every pass, not only on the pass of the click.
			if (_createdNewOffers != null)
			{
				DrawTraderItems(_createdNewOffers.Cast<ITraderItem>());
			}
		}

		public override void PrintStaticContent()
		{
		}

		public override void PrintScrollViewContent()
		{
			if (_trader.Ensured)
			{
				GUILayout.Label(_trader.Service.ToString());
				DrawTradesAndOffers();
				DrawInfo();
				DrawRolling();
			}
		}

		public override void DrawGizmos()
		{
			base.DrawGizmos();
		}
	}
}
