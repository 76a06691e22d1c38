/*
 * Binary formatter for SpawnPoint. Write emits a version, the type as a byte, the identifier and
 * the name, and Read consumes them in the same order into the instance it is given.
 */
using System;

namespace GalsaNia.Quatatia.Terrain.Navigation
{
    public class SpawnPointValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<SpawnPoint>
    {
        #region IBinarySerializerValueFormatter implementation
        public Type FormattedType { get { return typeof(SpawnPoint); } }

        public SpawnPoint Create()
        {
            return new SpawnPoint();
        }
        #endregion

        #region IBinarySerializerValueFormatter implementation
        private const int Version = 1;

        public void Write(SpawnPoint source, IBinarySerializer target)
        {
            target.Write(Version);

            // The byte cast means type values must lie in 0–255 to survive a round trip.
            target.Write((byte)source.Type);
            // A null identifier or name is replaced by a fixed default before it is written.
            target.Write(source.Identifier != null ? source.Identifier : "Any");
            target.Write(source.SpawnPointName != null ? source.SpawnPointName : string.Empty);
        }

        public SpawnPoint Read(IBinarySerializer source, SpawnPoint target)
        {
            int version = source.Read<int>();
            target.Type = (SpawnPointType)source.Read<byte>();
            target.Identifier = source.Read<string>();
            target.SpawnPointName = source.Read<string>();
            return target;
        }
        #endregion
    }
}
