/*
 * Serializable value object for a pattern's template data: skin, category, unlock count, owning
 * product template and decoration value. The shop tooltip reads CollectNumToUnlock, and a value
 * above zero there shows a count-based locked message.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Patterns
{
    [System.Serializable]
    public class VOPatternTemplate : IPatternTemplate, IProductTemplateExtension, IExtensionData
    {
        public string PatternSkin { get; set; }   

        #region IPatternTemplate implementation

        public PatternCategory PatternCategory { get; set; }

        public int CollectNumToUnlock { get; set; }

        #endregion

        #region IProductTemplateExtension implementation

        public IProductTemplate ProductTemplate { get; set; }

        public float DecorationValue { get; set; }

        #endregion
    }
}
