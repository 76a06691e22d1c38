/*
 * Each call wraps the same underlying XmlElement in a new node object, so writes through Text or
 * CreateChildNode change the shared document. GetChildNode and CreateChildNode both walk a '/'
 * path one name at a time through FirstChild. GetChildNode gives up at the first missing name.
 * CreateChildNode fills missing names in instead.
 */
using System.Collections.Generic;
using System.Xml;

namespace GalsaNia.Core.Resources
{
    /// <summary>
    /// An IGraphSerializer node over an XML element: child nodes are child elements, Text is the
    /// element's inner text.
    /// </summary>
    internal class XmlGraphSerializer : IGraphSerializer
    {
        private readonly XmlElement _element;

        public XmlGraphSerializer(XmlElement element)
        {
            _element = element;
        }

        public string Text
        {
            get { return _element.InnerText; }
            set { _element.InnerText = value; }
        }

        public IGraphSerializer GetChildNode(string path)
        {
            XmlElement element = _element;
            // For "debug/showlogin" this takes the first <debug> child, then that element's first
            // <showlogin>. An empty path splits into one empty name, which no element has, so the
            // result is null.
            foreach (var name in path.Split('/'))
            {
                element = FirstChild(element, name);
                if (element == null)
                {
                    return null;
                }
            }
            return new XmlGraphSerializer(element);
        }

        public IEnumerable<IGraphSerializer> GetChildNodes(string name)
        {
            var result = new List<IGraphSerializer>();
            // Only direct child elements are matched, in document order. An empty list comes back
            // when none match.
            foreach (XmlNode node in _element.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element && node.Name == name)
                {
                    result.Add(new XmlGraphSerializer((XmlElement)node));
                }
            }
            return result;
        }

        public IGraphSerializer CreateChildNode(string path)
        {
            var names = path.Split('/');
            XmlElement parent = _element;
            // Intermediate names reuse the first existing child or append one. The last name is
            // always appended, so calling this twice with "a/b" leaves one <a> holding two <b>
            // elements.
            for (var i = 0; i < names.Length - 1; i++)
            {
                parent = FirstChild(parent, names[i]) ?? (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(names[i]));
            }
            var child = parent.OwnerDocument.CreateElement(names[names.Length - 1]);
            parent.AppendChild(child);
            return new XmlGraphSerializer(child);
        }

        public bool HasAttribute(string name)
        {
            return _element.HasAttribute(name);
        }

        public string GetAttribute(string name, string defaultValue)
        {
            // XmlElement.GetAttribute gives an empty string for a missing attribute, so
            // HasAttribute is checked first to tell absent from empty.
            return _element.HasAttribute(name) ? _element.GetAttribute(name) : defaultValue;
        }

        private static XmlElement FirstChild(XmlElement parent, string name)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element && node.Name == name)
                {
                    return (XmlElement)node;
                }
            }
            return null;
        }
    }
}
