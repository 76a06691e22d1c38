/*
 * Observable condition with integer Target and Progress, a Fulfilled flag and two events for
 * fulfilment and progress. It supplies display text and has Register, DeRegister and CleanUp
 * calls.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public interface ICondition
    {
        event ConditionFulfilled OnFullfilled;
        event ConditionProgressChange OnProgressChanged;
        int Target { get; set; }
        int Progress { get; set; }
        string GetProgressText();
        string GetTaskText();
        bool Fulfilled { get; }
        void Register();
        void DeRegister();
        void CleanUp();
        Dictionary<string, object> GetParams();
    }
}
