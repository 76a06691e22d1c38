/*
 * Pairs a target object with one of its string properties, a key and optional tokens, so that
 * Localization can queue it before loading and later write the translated text into the property
 * through reflection. Writing fails if the property has no setter.
 */
using System.Collections.Generic;
using System.Reflection;

namespace GalsaNia.Quatatia.Services
{
    public class TranslationPropertyReference<T> : ITranslationPropertyReference 
    {
        private PropertyInfo _prop;
        private T _outObj;
        private string _key;
        private Dictionary<string, string> _tokens;

        public TranslationPropertyReference(T outObj, PropertyInfo prop, string key, Dictionary<string,string> tokens = null)
        {
            _outObj = outObj;
            _prop = prop;
            _key = key;
            _tokens = tokens;
        }

        public string getKey()
        {
            return _key;
        }

        public Dictionary<string, string> getTokens()
        {
            return _tokens;
        }

        public void translateProperty(string translation)
        {
            _prop.SetValue(_outObj, translation, null);
        }
    }
}
