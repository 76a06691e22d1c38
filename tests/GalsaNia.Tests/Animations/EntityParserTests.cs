/*
 * Feeds EntityParser.Parse XML text and checks what it leaves in the dictionary passed by ref and
 * in the main entity it reports through out. The tests cover property reads, one actor per text,
 * reparsing into the same dictionary, getter defaults and text that is not XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GalsaNia.Animations;
using Xunit;

namespace GalsaNia.Tests.Animations
{
    [Collection("UnityHost")]
    public class EntityParserTests
    {
        /// <summary>
        /// Hero is the one actor; its loop key appears twice with different values, and the run
        /// property has no type attribute.
        /// </summary>
        private const string Entities =
            "<entities>" +
            "<entity id=\"hero\" systemname=\"Hero\" type=\"actor\">" +
            "<property key=\"speed\" value=\"1.5\" type=\"float\"/>" +
            "<property key=\"loop\" value=\"true\" type=\"bool\"/>" +
            "<property key=\"loop\" value=\"false\" type=\"bool\"/>" +
            "</entity>" +
            "<entity id=\"run\" systemname=\"Run\" type=\"animation\"><property key=\"chance\" value=\"2\"/></entity>" +
            "</entities>";

        [Fact]
        public void Entities_and_their_properties_are_read_and_the_actor_is_the_main_entity()
        {
            var entities = new Dictionary<string, Entity>();
            Entity main;

            Assert.True(EntityParser.Parse(Entities, ref entities, out main));

            // Keys are the id attributes, sorted because the dictionary's order is not one to rely
            // on. Main is the very object stored under "hero".
            Assert.Equal(new[] { "hero", "run" }, entities.Keys.OrderBy(k => k));
            Assert.Same(entities["hero"], main);
            Assert.Equal("Hero", main.SystemName);
            Assert.Equal(1.5f, main.GetFloatProperty("speed"));
            // A repeated key keeps the last value.
            Assert.False(main.GetBoolProperty("loop", true));
            Assert.Equal("animation", entities["run"].Type);
            // Without a type attribute, the value still reads back as the text "2".
            Assert.Equal("2", entities["run"].GetStringProperty("chance"));
        }

        [Fact]
        public void A_second_actor_is_refused_and_stops_the_parse()
        {
            var entities = new Dictionary<string, Entity>();
            Entity main;
            string xml = "<entities>" +
                "<entity id=\"a\" systemname=\"A\" type=\"actor\"/>" +
                "<entity id=\"b\" systemname=\"B\" type=\"actor\"/>" +
                "<entity id=\"c\" systemname=\"C\" type=\"animation\"/>" +
                "</entities>";

            // Parse returns false at the second actor after adding it, so b is stored, c is never
            // read, and main stays the first actor.
            Assert.False(EntityParser.Parse(xml, ref entities, out main));

            Assert.Equal("a", main.Id);
            Assert.True(entities.ContainsKey("b"));
            Assert.False(entities.ContainsKey("c"));
        }

        [Fact]
        public void An_id_seen_before_is_replaced_only_by_an_entity_of_the_same_system_name()
        {
            var entities = new Dictionary<string, Entity>();
            Entity main;
            // The same dictionary goes through three parses. A Rock under id x does not replace
            // the stored Tree, while a later Tree replaces its properties; main comes back null
            // because that text has no actor.
            EntityParser.Parse("<entities><entity id=\"x\" systemname=\"Tree\"><property key=\"v\" value=\"1\"/></entity></entities>", ref entities, out main);

            EntityParser.Parse("<entities><entity id=\"x\" systemname=\"Rock\"><property key=\"v\" value=\"2\"/></entity></entities>", ref entities, out main);
            Assert.Equal("Tree", entities["x"].SystemName);

            EntityParser.Parse("<entities><entity id=\"x\" systemname=\"Tree\"><property key=\"v\" value=\"3\"/></entity></entities>", ref entities, out main);
            Assert.Equal("3", entities["x"].GetStringProperty("v"));
            Assert.Null(main);
        }

        /// <summary>
        /// Row by row: "2.5" reads as a float but not as a bool, and "false" reads as a bool only.
        /// "", "fast" and an absent property give both defaults, while the string read gives "" for
        /// an empty value and the default only when the property is absent.
        /// </summary>
        [Theory]
        [InlineData("2.5", 2.5f, true)]
        [InlineData("false", 7f, false)]
        [InlineData("", 7f, true)]
        [InlineData("fast", 7f, true)]
        [InlineData(null, 7f, true)]
        public void Property_reads_fall_back_to_the_default(string value, float expectedFloat, bool expectedBool)
        {
            var entities = new Dictionary<string, Entity>();
            Entity main;
            string property = value != null ? "<property key=\"p\" value=\"" + value + "\"/>" : "";
            EntityParser.Parse("<entities><entity id=\"e\">" + property + "</entity></entities>", ref entities, out main);
            Entity entity = entities["e"];

            Assert.Equal(expectedFloat, entity.GetFloatProperty("p", 7f));
            Assert.Equal(expectedBool, entity.GetBoolProperty("p", true));
            Assert.Equal(value ?? "none", entity.GetStringProperty("p", "none"));
            Assert.Equal(value != null, entity.HasProperty("p"));
        }

        [Fact]
        public void Text_that_is_not_xml_is_refused()
        {
            var entities = new Dictionary<string, Entity>();
            Entity main;

            // An unclosed element makes Parse throw XmlException rather than return false.
            Assert.Throws<XmlException>(() => EntityParser.Parse("<entities><entity id=\"a\">", ref entities, out main));
        }
    }
}
