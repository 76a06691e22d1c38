/*
 * Tip registry that lists tips, holds known tip ids as strings, checks a tip by id and marks a tip
 * as read.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Tips
{
   
    public interface ITipManager
    {
        List<string> KnownTips { get; }
        IEnumerable<ITip> GetTips();
        bool UserKnowsTip(string id);
        void TipRead(ITip tip);
    }
}
