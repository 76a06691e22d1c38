/*
 * Keeps the pattern catalog and the player's list of unlocked patterns. While product templates
 * are parsed, GetExtensionData builds a VOPatternTemplate for each template in the pattern product
 * category and files it in a per-category index. The PatternsByCategory property rebuilds that
 * index from the product manager only when it is still empty. Known pattern ids come from
 * UserDataReceivedMessage and grow in OnProductCollected, which also counts unlocks per category
 * in statistics and unlocks collect-gated patterns once that count reaches their threshold.
 * IsPatternLocked reads the same list, so user data must have arrived before it is used.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Items.Patterns.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.ProductsInPark;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Util;

namespace GalsaNia.Quatatia.Modules.Items.Patterns
{
	public class PatternManager : InitializableService, IPatternManager, IProductTemplateExtender
	{
		private List<IPatternTemplate> _patterns = new List<IPatternTemplate>();
		/// <summary>
		/// Maps each category to its pattern product templates. It is filled while templates are
		/// parsed or, if it is still empty, lazily by PatternsByCategory.
		/// </summary>
		private Dictionary<PatternCategory, List<IProductTemplate>> _patternsByCategory = new Dictionary<PatternCategory, List<IProductTemplate>>();
        private IStatistics _statistics;
        private IProductManager _productManager;
        /// <summary>
        /// Product ids of the patterns the player has unlocked. It stays null until
        /// UserDataReceivedMessage arrives.
        /// </summary>
        private List<string> _knownPatterns;

        public IEnumerable<string> KnownPatterns { get { return _knownPatterns; } }

		private Dictionary<PatternCategory, List<IProductTemplate>> PatternsByCategory
		{
			get
			{
			    // Any entry means the index is already filled, either here or during template
			    // parsing, so the product manager is scanned only while the dictionary is empty.
			    if (_patternsByCategory.Count > 0) return _patternsByCategory;
                var patternProducts = _productManager.GetTemplates()
                    .Where(each => each.HasExtensionData<VOPatternTemplate>()).ToList();
                foreach (var product in patternProducts)
			    {
			        var pattern = product.GetExtensionData<VOPatternTemplate>();
			        if (!_patternsByCategory.ContainsKey(pattern.PatternCategory))
			        {
			            _patternsByCategory[pattern.PatternCategory] = new List<IProductTemplate>();
			        }
			        _patternsByCategory[pattern.PatternCategory].Add(product);
			    }
				
				return _patternsByCategory;
			}
		}
	
        public PatternManager(IMessageBus messageBus, IProductManager productManager, IStatistics statistics) : base(messageBus)
        {
            productManager.RegisterProductInfoHandler(this);
            _productManager = productManager;
            _statistics = statistics;

            messageBus.Subscribe<UserDataReceivedMessage>(OnUserReceived);
            messageBus.Subscribe<ProductCollectedMessage>(OnProductCollected);
        }

        public bool IsPatternLocked(IProductTemplate patternProduct)
        {
            // A pattern is locked when its template id is missing from the known list; ids are
            // compared by exact string equality.
            return _knownPatterns.FirstOrDefault(each => each == patternProduct.Id) == null;
        }

	    public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
	    {
            return null;
	    }

        public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, JObject token)
        {
            return null;
        }

		private void OnUserReceived(UserDataReceivedMessage msg)
		{
            // The list from the user data is taken as is, and later unlocks are appended to this
            // same list object.
            _knownPatterns = msg.UserData.KnownPatterns;
		}

		public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data)
		{
			// Only templates whose categories include the pattern category get pattern data; every
			// other template gets null here.
			if (ValidateCategories(template.Categories))
			{
				// Expects a "pattern" object with texture, category, collect_num_to_unlock and
				// decoration_value fields. EnumConverter turns the category string into a
				// PatternCategory.
				JToken patternInfo = data["pattern"];

				var newPatternVO = new VOPatternTemplate
				{
					PatternSkin = patternInfo["texture"].ToString(),
					PatternCategory = EnumConverter<PatternCategory>.Convert(patternInfo["category"].ToString(), true),
                    CollectNumToUnlock = patternInfo["collect_num_to_unlock"].Value<int>(),
                    DecorationValue = patternInfo["decoration_value"].Value<float>()
				};

				// Indexing here means PatternsByCategory later finds a non-empty dictionary and
				// skips its own scan.
				if (!_patternsByCategory.ContainsKey(newPatternVO.PatternCategory))
				{
					_patternsByCategory[newPatternVO.PatternCategory] = new List<IProductTemplate>();
				}
				_patternsByCategory[newPatternVO.PatternCategory].Add(template);

                _patterns.Add(newPatternVO);
				return newPatternVO;
			}

            return null;
		}

	    public List<IProductTemplate> GetPatternProductsByCategory(PatternCategory category)
	    {
		    // An unknown category yields a new empty list, while a known one returns the cached
		    // list itself, so callers share it.
		    if (!PatternsByCategory.ContainsKey(category))
		    {
			    return new List<IProductTemplate>();
		    }

		    return PatternsByCategory[category];
	    }

		public void ChangeParkObjectPattern(ParkObjectDataProvider parkObj, Inventory.IInventorySlot patternSlot, string textureSlot)
		{
			var command = new ChangePatternCommand(parkObj, patternSlot, textureSlot);
			command.Execute();
		}

	    public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
	    {   
	    }

        private void OnProductCollected(ProductCollectedMessage msg)
	    {
            var template = _productManager.GetTemplate(msg.Product.ProductId);
            if (template.HasExtensionData<IPatternTemplate>())
            {
                var pattern = template.GetExtensionData<IPatternTemplate>();

                // A first-time collection marks the pattern known and counts one unlock for its
                // category. Collecting a pattern that is already known changes no count.
                if (IsPatternLocked(template))
                {
                    _knownPatterns.Add(template.Id);
                    _statistics.IncrementStat("pattern_category_unlocked_" + pattern.PatternCategory);
                }

                // Collect-gated patterns in the same category (CollectNumToUnlock above zero)
                // unlock once the category's unlock count reaches their threshold. Example: with a
                // threshold of 3, the third distinct pattern unlocked in that category raises the
                // stat to 3, and the gated pattern is added. Patterns unlocked in this loop do not
                // raise the stat.
                foreach (var each in PatternsByCategory[pattern.PatternCategory])
                {
                    var e = each.GetExtensionData<IPatternTemplate>();
                    if (e.CollectNumToUnlock > 0 && _statistics.GetStatValue("pattern_category_unlocked_" + pattern.PatternCategory) >= e.CollectNumToUnlock && IsPatternLocked(e.ProductTemplate))
                        _knownPatterns.Add(e.ProductTemplate.Id);
                }
            }
	    }

	    private bool ValidateCategories(IEnumerable<ProductCategory> categories)
	    {
	        // Null categories count as not a pattern.
	        return categories != null && categories.Contains(ProductCategory.pattern);
	    }

		protected override void DeInitializeSelf()
		{
			// Only the flat pattern list is cleared; the category index keeps its entries.
			_patterns.Clear();
		}

		protected override void InitializeSelf()
		{
			IsInitializedSelf = true;
		}
	}
}
