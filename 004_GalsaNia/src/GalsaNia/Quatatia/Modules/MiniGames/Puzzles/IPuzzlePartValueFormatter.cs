/*
 * Writes puzzle parts in the binary format as a version number, the part's type name, and then
 * whatever the part writes itself. Reading reverses this: it resolves the name to a class in the
 * PuzzleTypes namespace and lets the new instance read its own fields.
 */
using System;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    internal class IPuzzlePartValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<IPuzzlePart>
    {
        private const int Version = 1;

        public Type FormattedType
        {
            get { return typeof(IPuzzlePart); }
        }

        public void Write(IPuzzlePart source, IBinarySerializer target)
        {
            target.Write(Version);
            target.Write(source.Type);
            source.Write(target);
        }

        public IPuzzlePart Create()
        {
            // Returns null because the concrete class is only known once Read has taken the type
            // name from the stream.
            return null;
        }

        public IPuzzlePart Read(IBinarySerializer source, IPuzzlePart target)
        {
            var version = source.Read<int>();
            // A stored version below 1 skips all reading and returns the passed target unchanged;
            // any higher version is read with the same layout.
            if (version >= Version)
            {
                var typeName = source.Read<string>();
                var t = Type.GetType("GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes." + typeName);
                if ( t == null )
                    throw new NotImplementedException("GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes." + typeName + " is not implemented" );
                target = (IPuzzlePart) Activator.CreateInstance(t);
                target.Read(source);
            }
            return target;
        }
    }
}
