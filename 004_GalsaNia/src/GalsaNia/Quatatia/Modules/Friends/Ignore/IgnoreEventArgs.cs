/*
 * Carries the result of one ignore-list call: paging fields for a fetch, success and reason for
 * the other calls.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Friends.Ignore;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Friends.Ignore
{
  public class IgnoreEventArgs : EventArgs
  {

    public IgnoreEventArgs()
    {
    }
    
    /// <summary>
    /// Copies offset, total and data. success and reason keep their defaults.
    /// </summary>
    public IgnoreEventArgs(GetIgnoredUsersResult result)
    {
      offset = result.offset;
      total = result.total;
      data = result.data;
    }
    

    public bool success { get; set; }

    #region Get ignores

    public int offset { get; set; }
    public int total { get; set; }
    public List<VOFriend> data { get; set; }

    #endregion

    #region Create ignore by username
    
    public string reason { get; set; }

    #endregion

  }
}
