using System.Collections.Generic;
using System.Xml;

namespace GalsaNia.Animations
{
    /// <summary>
    /// A node of an XML document: FromString reads a document and stands for its root element;
    /// child nodes and attributes are read by name.
    /// </summary>
    public class XmlHelper
    {
        private XmlElement _element;

        public XmlHelper()
        {
        }

        private XmlHelper(XmlElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Throws XmlException when the text is not well-formed XML.
        /// </summary>
        public void FromString(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            _element = document.DocumentElement;
        }

        /// <summary>
        /// The direct child elements of that name, in document order; none before FromString.
        /// </summary>
        public IEnumerable<XmlHelper> GetChildNodes(string name)
        {
            List<XmlHelper> nodes = new List<XmlHelper>();
            if (_element == null)
                return nodes;

            foreach (XmlNode node in _element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element && node.Name == name)
                    nodes.Add(new XmlHelper((XmlElement)node));
            }
            return nodes;
        }

        /// <summary>
        /// The attribute's value, or the default when the node has no such attribute.
        /// </summary>
        public string GetAttribute(string name, string defaultValue)
        {
            if (_element == null || !_element.HasAttribute(name))
                return defaultValue;
            return _element.GetAttribute(name);
        }
    }
}
