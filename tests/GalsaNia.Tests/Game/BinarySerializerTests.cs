/*
 * Writes a mix of values through BinarySerializer into a memory stream and reads them back in the
 * same order. A formatter registered for a small nested type handles that type's values. A second
 * test checks that a type with no formatter throws InvalidOperationException. The order is the
 * contract: each Read must match the Write at the same position.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace GalsaNia.Tests.Game
{
    public class BinarySerializerTests
    {
        private class Spot
        {
            public string Name;
            public short X;
            public Spot[] Neighbours;
        }

        /// <summary>
        /// Written like the game's formatters: a version, then the fields.
        /// </summary>
        private class SpotFormatter : IBinarySerializerValueFormatter<Spot>
        {
            public Type FormattedType { get { return typeof(Spot); } }

            public void Write(Spot source, IBinarySerializer target)
            {
                // A version number goes first; Read only reads the fields when it is at least 1,
                // so older data keeps the new object's defaults.
                target.Write(1);
                target.Write(source.Name);
                target.Write(source.X);
                target.WriteEnumerable(source.Neighbours);
            }

            public Spot Create()
            {
                return new Spot();
            }

            public Spot Read(IBinarySerializer source, Spot target)
            {
                if (source.Read<int>() >= 1)
                {
                    target.Name = source.Read<string>();
                    target.X = source.Read<short>();
                    var neighbours = source.ReadEnumerable<Spot>();
                    // A null array comes back from ReadEnumerable as null and is kept null, rather
                    // than calling ToArray on it.
                    target.Neighbours = neighbours == null ? null : neighbours.ToArray();
                }
                return target;
            }
        }

        private static byte[] Written(Action<IBinarySerializer> write)
        {
            var stream = new MemoryStream();
            using (var serializer = new BinarySerializer(stream))
            {
                // The serializer is disposed before the bytes are taken, so all writing has
                // finished by then.
                write(serializer);
            }
            return stream.ToArray();
        }

        [Fact]
        public void Values_written_are_read_back_in_order()
        {
            BinarySerializer.RegisterFormatter(new SpotFormatter());
            // The neighbours cover a null name, an unset Neighbours array and a null element, and
            // each is checked after reading.
            var spot = new Spot { Name = "gate", X = -3, Neighbours = new[] { new Spot { Name = null, X = 7 }, null } };

            var data = Written(s =>
            {
                s.Write(spot);
                s.Write((Spot)null);
                s.Write(2.5f);
                s.Write((byte)200);
                // The reader must pass the same count, 3, to ReadConstEnumerable.
                s.WriteConstEnumerable(new[] { true, false, true });
                s.WriteEnumerable(new[] { "a", null });
            });

            using (var s = BinarySerializer.CreateSerializer(data))
            {
                var read = s.Read<Spot>();
                Assert.Equal("gate", read.Name);
                Assert.Equal(-3, read.X);
                Assert.Equal(2, read.Neighbours.Length);
                Assert.Null(read.Neighbours[0].Name);
                Assert.Equal(7, read.Neighbours[0].X);
                Assert.Null(read.Neighbours[0].Neighbours);
                Assert.Null(read.Neighbours[1]);
                Assert.Null(s.Read<Spot>());
                Assert.Equal(2.5f, s.Read<float>());
                Assert.Equal(200, s.Read<byte>());
                Assert.Equal(new[] { true, false, true }, s.ReadConstEnumerable<bool>(3));
                Assert.Equal(new[] { "a", null }, s.ReadEnumerable<string>());
            }
        }

        [Fact]
        public void A_type_without_formatter_is_refused()
        {
            // Uri has no registered formatter, so writing it throws.
            Assert.Throws<InvalidOperationException>(() => Written(s => s.Write(new Uri("http://x"))));
        }
    }
}
