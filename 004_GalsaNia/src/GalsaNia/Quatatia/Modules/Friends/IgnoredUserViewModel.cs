/*
 * Shows one ignored user's name and creation date. Assigning IgnoredUser redraws the row.
 */
using UnityEngine;
using UnityEngine.UI;

using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Friends
{
  public class IgnoredUserViewModel : ViewModelBehavior
  {
    public Text Name;
    public Text Created;

    private VOFriend _user;
    public VOFriend IgnoredUser
    {
      get
      {
        return _user;
      }
      set
      {
        _user = value;
        Refresh();
      }
    }

      
    private void Refresh()
    {
      // A text left unwired is skipped, but _user itself must be non-null.
      if(Name != null)
      {
        Name.text = _user.Name;
      }
      if(Created != null)
      {
        Created.text = DateUtils.DateString(_user.Created);
      }
    }
    
  }
}
