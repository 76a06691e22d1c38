/*
 * Data for the objects a puzzle triggers and the conditions they depend on, with a versioned
 * binary formatter for each. A triggerable holds a cell and a list of dependencies, each of which
 * names an id and whether that part must be activated. Both formatters write version 1 first, then
 * their fields in a fixed order that Read consumes in the same order; a triggerable's dependencies
 * are written through WriteEnumerable after its cell.
 */
using Newtonsoft.Json;

using System;
using GalsaNia.Quatatia.Modules.Mongo;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    public class VOTriggerable
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        [JsonProperty("gameobject_id")]
        public string GameObjectId { get; set; }
        [JsonProperty("cell_x")]
        public int CellX { get; set; }
        [JsonProperty("cell_y")]
        public int CellY { get; set; }
        [JsonProperty("cell_z")]
        public int CellZ { get; set; }
        [JsonProperty("dependencies")]
        public List<VOPuzzleDependency> Dependencies { get; set; }

        public VOTriggerable ()
        {}
    }

    /// <summary>
    /// One condition on a triggerable: the referenced id and whether it must be activated.
    /// </summary>
    public class VOPuzzleDependency{
        [JsonProperty("_id")]
        public MongoId Id { get; set; }
        [JsonProperty("must_be_activated")]
        public bool MustBeActivated { get; set; }

        public VOPuzzleDependency(){}
    }

    class VOTriggerableValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<VOTriggerable>
    {
        const int Version = 1;

        public System.Type FormattedType
        {
            get
            {
                return typeof(VOTriggerable);
            }
        }

        public void Write(VOTriggerable source, IBinarySerializer target)
        {
            target.Write(Version);
            target.Write(source.Id.Value);
            target.Write(source.GameObjectId);
            target.Write(source.CellX);
            target.Write(source.CellY);
            target.Write(source.CellZ);
            target.WriteEnumerable(source.Dependencies);
        }

        public VOTriggerable Create()
        {
            return new VOTriggerable();
        }

        public VOTriggerable Read(IBinarySerializer source, VOTriggerable target)
        {
            int version = source.Read<int>();

            // For a version below 1, the target is left as it was created.
            if (version >= 1)
            {
                target.Id = source.Read<string>();
                target.GameObjectId = source.Read<string>();
                target.CellX = source.Read<int>();
                target.CellY = source.Read<int>();
                target.CellZ = source.Read<int>();
                // Dependencies are read as a list after the cell, mirroring Write.
                target.Dependencies = source.ReadEnumerable<VOPuzzleDependency>().ToList();
            }

            return target;
        }
    }

    class VOPuzzleDependencyValueFormatter : IBinarySerializerValueFormatter, IBinarySerializerValueFormatter<VOPuzzleDependency>
    {
        const int Version = 1;

        public System.Type FormattedType
        {
            get
            {
                return typeof(VOPuzzleDependency);
            }
        }

        public void Write(VOPuzzleDependency source, IBinarySerializer target)
        {
            target.Write(Version);
            // The Id is stored as its string Value, followed by the flag.
            target.Write(source.Id.Value);
            target.Write(source.MustBeActivated);
        }

        public VOPuzzleDependency Create()
        {
            return new VOPuzzleDependency();
        }

        public VOPuzzleDependency Read(IBinarySerializer source, VOPuzzleDependency target)
        {
            int version = source.Read<int>();

            if (version >= 1)
            {
                target.Id = source.Read<string>();
                target.MustBeActivated = source.Read<bool>();
            }

            return target;
        }
    }
}
