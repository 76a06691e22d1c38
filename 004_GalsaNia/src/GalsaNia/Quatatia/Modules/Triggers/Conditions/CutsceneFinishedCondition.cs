/*
 * Condition that counts finished cutscenes whose id equals cutscene_id, adding one to Progress for
 * each matching CutsceneFinishedMessage.
 */
using System;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cutscenes.Messages;
using GalsaNia.WonderlandEditor;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class CutsceneFinishedCondition : VOCondition
    {
        public CutsceneFinishedCondition()
        {
        }

        public string cutscene_id { get; set; }

        protected override int CalcProgress()
        {
            // Always returns 0, because progress comes only from the message handler.
            return 0;
        }

        protected override void Init()
        {
            Subscribe(_bus.Subscribe<CutsceneFinishedMessage>(OnCutsceneFinished));
        }

        void OnCutsceneFinished(CutsceneFinishedMessage msg)
        {
            // This is an exact string comparison, and a null cutscene_id matches only a message
            // whose id is also null.
            if (cutscene_id == msg.CutsceneId)
            {
                Progress++;
            }
        }
    }
}
