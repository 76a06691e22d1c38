/*
 * Display data for one skill action: an icon, a short label and a full description.
 */
namespace GalsaNia.Quatatia.Modules.Combat.Skills.Actions
{
    public class SkillActionUIData
    {
        public string IconNameHighRes
        {
            // Falls back to IconName + "_big" and caches it on first read, e.g. "sword" becomes
            // "sword_big". IconName changes after that are not picked up.
            get { return _highResIcon ?? (_highResIcon = IconName + "_big");  }
            set { _highResIcon = value; }
        }

        public string IconName { get; set; }

        public string ShortText { get; set; }

        public string FullText { get; set; }

        private string _highResIcon;
    }
}
