/*
 * Component showing a friend's level progress. Setting Friend redraws the bar between the XP
 * thresholds of the current and next level and labels both levels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    public class FriendLevelBar : MonoBehaviour
    {
        public ProgressBar XpBar;
        public Text CurrentLevel;
        public Text TargetLevel;

        private IFriend _friend;

        public IFriend Friend
        {
            get { return _friend; }
            set
            {
                _friend = value;
                Refresh();
            }
        }

        /// <summary>
        /// A null friend leaves the bar and labels as they were. Example: level 2 shows "2" and "3"
        /// and spans GetXpForLevel(2) to GetXpForLevel(3).
        /// </summary>
        void Refresh()
        {
            if (Friend != null)
            {
                var level = Friend.FriendLevel;
                XpBar.MinAmount = Friend.GetXpForLevel(level);
                XpBar.MaxAmount = Friend.GetXpForLevel(level + 1);
                XpBar.CurrentAmount = Friend.CurrentXp;
                CurrentLevel.text = level.ToString();
                TargetLevel.text = (level+1).ToString();
            }
        }
    }
}
