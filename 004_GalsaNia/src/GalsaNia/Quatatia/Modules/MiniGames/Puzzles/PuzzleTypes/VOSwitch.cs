/*
 * Switch puzzle part that carries an on/off state and the state it started in.
 */
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.PuzzleTypes
{
    public class VOSwitch : VOPuzzlePart
    {
        [JsonProperty("on")]
        public bool On{ get; set;}

        [JsonProperty("initial_on")]
        public bool InitialOn{ get; set;}

        public override void Write(IBinarySerializer target)
        {
            base.Write(target);

            target.Write(On);
        }

        public override void Read(IBinarySerializer source)
        {
            base.Read(source);

            On = source.Read<bool>();
            // Only On is stored in binary, so the loaded state also becomes the initial state.
            InitialOn = On;
        }
    }
}
