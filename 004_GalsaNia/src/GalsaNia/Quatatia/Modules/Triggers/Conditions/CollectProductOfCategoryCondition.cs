/*
 * Task condition on how many products of one category the player has collected, using the category
 * statistic field that AddProductAction increments for each category of a placed product.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class CollectProductOfCategoryCondition : StatisticChangedCondition
    {
        [JsonProperty("category")]
        public ProductCategory Category { get; set; }

        protected override string StatisticField
        {
            get { return StatisticTypes.getCategoryCollectedField(Category); }
        }

        public override string GetTaskText()
        {
            return Loca.Get("task_collect_product_category_text",
                new [] { "categoryName", ProductUtils.GetTranslation(Category.ToString().ToLower()) });
        }
    }
}
