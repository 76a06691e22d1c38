/*
 * Task template holding its conditions as an unparsed JArray, accept and redeem info, a time span
 * in minutes and a TaskType.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public interface ITaskTemplate
    {
        MongoId Id { get; }
        JArray Conditions { get; }

        VOAcceptTaskInfo AcceptInfo { get; }
        VORedeemTaskInfo RedeemInfo { get; }
        int TimeSpanMinutes { get; }
        TaskType TaskType { get; }
    }
}
