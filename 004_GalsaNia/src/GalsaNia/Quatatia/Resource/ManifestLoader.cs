/*
 * Turns manifest text into a serializer from the factory under the name "manifest" and passes it
 * to the loaders registered by element name. As a resource type handler, it first converts the raw
 * resource data into a string.
 */
using UnityEngine;
using System.Collections;
using GalsaNia.Core.Resources;
using System.Text;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Resource
{
    public class ManifestLoader : IManifestLoader, IResourceTypeHandler
    {
        public readonly IGraphSerializerFactory GraphSerializerFactory;
        public readonly LoaderCollection ManifestLoaders;

        public ManifestLoader(IGraphSerializerFactory factory)
        {
            this.GraphSerializerFactory = factory;
            this.ManifestLoaders = new LoaderCollection();
        }

        #region IManifestLoader implementation

        public void LoadManifest(string data)
        {
            var serializer = this.GraphSerializerFactory.CreateSerializer("manifest", data);
            this.ManifestLoaders.Load(serializer);
        }

        public void AddLoader(string elementName, IGraphLoader loader)
        {
            this.ManifestLoaders.AddLoader(elementName, loader);
        }

        #endregion

        public IEnumerator Handle(ResourceDefinition def, object data)
        {
            var ascii = new ASCIIEncoding();
            // Accepts a string, a TextAsset's text, or a byte[] decoded as ASCII, where bytes
            // above 127 become '?'. Any other type throws InvalidCastException, and null data
            // throws from GetString.
            string xml = (data as string) ?? (data is TextAsset ? ((TextAsset)data).text : ascii.GetString((byte[])data));

            LoadManifest(xml);

            // Parsing has already finished at this point, so the coroutine ends after one step.
            yield return null;
        }
    }
}
