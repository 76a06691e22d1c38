using System;
using System.Collections.Generic;
using System.Globalization;

namespace Alvario.Modules.Payment
{
    /// <summary>
    /// Symbols of ISO 4217 currency codes ("EUR" gives "€"), taken from the regions the runtime
    /// knows. A code without a known symbol is returned as it is.
    /// </summary>
    public static class CurrencyList
    {
        private static Dictionary<string, string> _symbols;

        public static string GetSymbol(string isoCurrencyCode)
        {
            if (string.IsNullOrEmpty(isoCurrencyCode))
            {
                return string.Empty;
            }

            if (_symbols == null)
            {
                _symbols = BuildSymbols();
            }

            string symbol;
            if (_symbols.TryGetValue(isoCurrencyCode.ToUpperInvariant(), out symbol))
            {
                return symbol;
            }

            return isoCurrencyCode;
        }

        /// <summary>
        /// One entry per currency; where regions give different symbols, the first one found that
        /// is not the code itself is kept.
        /// </summary>
        private static Dictionary<string, string> BuildSymbols()
        {
            var symbols = new Dictionary<string, string>();
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region;
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (ArgumentException)
                {
                    continue;
                }

                string code = region.ISOCurrencySymbol;
                string symbol = region.CurrencySymbol;
                if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(symbol))
                {
                    continue;
                }

                string known;
                if (!symbols.TryGetValue(code, out known) || (known == code && symbol != code))
                {
                    symbols[code] = symbol;
                }
            }

            return symbols;
        }
    }
}
