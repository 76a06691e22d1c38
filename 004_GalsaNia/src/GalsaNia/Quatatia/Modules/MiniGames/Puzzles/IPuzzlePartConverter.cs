/*
 * Chooses the concrete puzzle part class for JSON reading from the object's "type" field, appended
 * to the PuzzleTypes namespace, and creates it with its parameterless constructor.
 */
using System;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    internal class IPuzzlePartConverter : JsonCreationConverter<IPuzzlePart>
    {
        protected override IPuzzlePart Create(Type objectType, JObject jObject)
        {
            // Type.GetType with a namespace-qualified name only searches the calling assembly and
            // mscorlib.
            var t = Type.GetType("GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes." + jObject["type"]);
            if ( t == null )
                throw new NotImplementedException("GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes." + jObject["type"] + " is not implemented" );
            return (IPuzzlePart) Activator.CreateInstance(t);
        }
    }
}
