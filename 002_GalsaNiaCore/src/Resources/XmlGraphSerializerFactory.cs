using System.Xml;

namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// Reads XML texts (the config, the manifests) into IGraphSerializer nodes.
    /// </summary>
    public class XmlGraphSerializerFactory : IGraphSerializerFactory
    {
        /// <summary>
        /// The document element must be named rootName; an empty text gives an empty rootName
        /// element.
        /// </summary>
        public IGraphSerializer CreateSerializer(string rootName, string data)
        {
            var document = new XmlDocument();
            if (string.IsNullOrEmpty(data))
            {
                document.AppendChild(document.CreateElement(rootName));
            }
            else
            {
                document.LoadXml(data);
                if (document.DocumentElement.Name != rootName)
                {
                    throw new XmlException("Expected the root element <" + rootName + ">, found <" + document.DocumentElement.Name + ">.");
                }
            }
            return new XmlGraphSerializer(document.DocumentElement);
        }
    }
}
