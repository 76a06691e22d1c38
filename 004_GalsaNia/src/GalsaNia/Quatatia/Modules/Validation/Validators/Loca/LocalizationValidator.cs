/*
 * Checks that localization keys gathered from miners resolve to real text. GetElementsToTest pools
 * the keys from every miner into one list, and ValidateElement asks the localization service for
 * each key. IsInitialized reports not ready until every miner and the localization service are
 * ready.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Validation.Validators.Loca
{
    public class LocalizationValidator : AbstractValidator<string>
    {
        private EnsuredService<ILocalization> _loca = new EnsuredService<ILocalization>();
        private List<ILocaMiner> _miner = new List<ILocaMiner>()
        {
            new ProductLocaMiner(),
        };
        protected override bool IsInitialized()
        {
            foreach (ILocaMiner miner in _miner)
            {
                if (!miner.IsInitialized())
                    return false;
            }
            // Short-circuit order matters here: Service is read only after Ensured is true.
            return _loca.Ensured && _loca.Service.IsInitialized;
        }

        public override string DrawFailed(string element)
        {
            return element;
        }

        public override List<string> GetElementsToTest()
        {
            List<string> localist = new List<string>();
            foreach (ILocaMiner miner in _miner)
            {
                miner.MineLocas(localist);
            }
            return localist;
        }

        public override bool ValidateElement(string element)
        {
            string locafound = _loca.Service.GetString(element);
            // A lookup fails when the result equals the key or contains it. For example, if
            // GetString("product_7_info_text") returns "product_7_info_text" or
            // "[product_7_info_text]", the key counts as untranslated.
            if (locafound == element || locafound.Contains(element))
            {
                return false;
            }
            return true;
        }

        protected override string GetName()
        {
            return "LocaCheck";
        }
    }
}
