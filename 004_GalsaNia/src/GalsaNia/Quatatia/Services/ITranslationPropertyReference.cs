/*
 * A target for localized text: it supplies a key and replacement tokens, then receives the
 * translated string.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Services
{
    public interface ITranslationPropertyReference
    {
        string getKey();

        Dictionary<string, string> getTokens();

        void translateProperty(string translation);
    }
}
