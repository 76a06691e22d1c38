/*
 * Displays one friend star log entry: assigning LogEntry refreshes a date label, a star icon and a
 * background. The icon depends on whether jobs_done reaches 10 and on the jobs_done_player flag. A
 * null entry shows an empty date, the fallback icon and no background.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Visit
{

    public class FriendStarLogEntryViewModel : MonoBehaviour
    {
        public Text DateLabel;
        public Image StarSprite;
        public Image Background;

        VOFriendStarLogEntry _logEntry;

        public VOFriendStarLogEntry LogEntry
        {
            get { return _logEntry; }
            set
            {
                _logEntry = value;
                Refresh();
            }
        }

        void Start()
        {
            // An entry assigned before Start has already been rendered by Refresh, so only an
            // unassigned view is cleared here.
            if (_logEntry != null)
                return;
            DateLabel.text = string.Empty;
            StarSprite.sprite = null;
            Background.gameObject.SetActive(false);
        }

        void Refresh()
        {
            // If any serialized reference is missing, nothing is rendered and the problem is only
            // logged.
            if (DateLabel == null || StarSprite == null || Background == null)
            {
                Logger.Log("The StarLogEntry doesn't have the required components!");
                return;
            }

            if (_logEntry == null)
            {
                DateLabel.text = string.Empty;
                StarSprite.sprite = IconUtils.GetIcon("freundschaftsstern02");
                Background.gameObject.SetActive(false);
                return;
            }

            Background.gameObject.SetActive(true);

            DateLabel.text = DateUtils.DateOnlyString(_logEntry.date);
            // Four cases come from two conditions. For example, jobs_done 12 with jobs_done_player
            // false selects the second branch, and jobs_done 9 with the flag true selects the
            // third.
            if(_logEntry.jobs_done_player && _logEntry.jobs_done >= 10)
                StarSprite.sprite = IconUtils.GetIcon("freundschaftsstern01");
            else if(_logEntry.jobs_done >= 10)
                StarSprite.sprite = IconUtils.GetIcon("freundschaftsstern04");
            else if(_logEntry.jobs_done_player)
                StarSprite.sprite = IconUtils.GetIcon("freundschaftsstern03");
            else
                StarSprite.sprite = IconUtils.GetIcon("freundschaftsstern02");
        }
    }
}
