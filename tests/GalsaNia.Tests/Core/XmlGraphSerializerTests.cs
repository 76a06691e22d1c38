/*
 * Reads and writes an XML config through XmlGraphSerializer using slash-separated child paths.
 * Lookups return null for missing nodes, CreateChildNode builds whatever is missing along a path,
 * and attributes are read with a default. An empty text gives an empty root of the requested name,
 * and a document with another root element is refused.
 */
using System.Linq;
using System.Xml;
using GalsaNia.Core.Resources;
using Xunit;

namespace GalsaNia.Tests.Core
{
    public class XmlGraphSerializerTests
    {
        /// <summary>
        /// The debug element has both a showlogin attribute and a showlogin child, so the tests can
        /// tell path lookup and attribute reads apart.
        /// </summary>
        private const string Config = "<config><debug showlogin=\"no\"><showlogin>true</showlogin></debug><cdn><baseurl>http://cdn/</baseurl></cdn></config>";

        private readonly XmlGraphSerializerFactory _factory = new XmlGraphSerializerFactory();

        [Fact]
        public void The_config_is_read_and_written_by_path()
        {
            var config = _factory.CreateSerializer("config", Config);

            Assert.Equal("true", config.GetChildNode("debug/showlogin").Text);
            Assert.Equal("http://cdn/", config.GetChildNode("cdn/baseurl").Text);
            Assert.Null(config.GetChildNode("debug/identifier"));
            Assert.Null(config.GetChildNode("server/url"));

            // Creating under "debug" reuses the existing element, while "server/url" creates both
            // levels.
            config.CreateChildNode("debug/identifier").Text = "abc";
            config.CreateChildNode("server/url").Text = "http://127.0.0.1:8080/";
            config.CreateChildNode("timeout").Text = "20";
            config.GetChildNode("debug/showlogin").Text = "false";

            // Only one debug element exists after the create, so the existing node was reused.
            Assert.Single(config.GetChildNodes("debug"));
            Assert.Equal("abc", config.GetChildNode("debug/identifier").Text);
            Assert.Equal("false", config.GetChildNode("debug/showlogin").Text);
            Assert.Equal("http://127.0.0.1:8080/", config.GetChildNode("server/url").Text);
            Assert.Equal("20", config.GetChildNode("timeout").Text);
        }

        [Fact]
        public void Attributes_give_their_value_or_the_default()
        {
            var debug = _factory.CreateSerializer("config", Config).GetChildNode("debug");

            Assert.True(debug.HasAttribute("showlogin"));
            // The default "yes" is ignored because the attribute is present.
            Assert.Equal("no", debug.GetAttribute("showlogin", "yes"));
            Assert.False(debug.HasAttribute("console"));
            Assert.Null(debug.GetAttribute("console", null));
        }

        [Fact]
        public void An_empty_text_gives_an_empty_root_and_another_root_is_refused()
        {
            // An empty text gives an empty "config" root that can be written to.
            var empty = _factory.CreateSerializer("config", string.Empty);
            empty.CreateChildNode("maxRetries").Text = "1";

            Assert.Equal("1", empty.GetChildNode("maxRetries").Text);
            Assert.Empty(empty.GetChildNodes("debug"));
            // Asking for a "manifest" root on a document whose root is config throws XmlException.
            Assert.Throws<XmlException>(() => _factory.CreateSerializer("manifest", Config));
        }
    }
}
