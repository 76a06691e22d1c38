/*
 * Supplies the friend tasks that could be offered as jobs.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Friends.Visit;

internal interface IFriendJobProvider
{
    IEnumerable<IFriendTask> GetPotentialFriendJobs();
}
