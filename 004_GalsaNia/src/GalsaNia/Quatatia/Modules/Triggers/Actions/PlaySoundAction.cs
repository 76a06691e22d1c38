/*
 * Trigger action that plays a named sound through the sound manager found in the service locator.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    using Core.Service;
    using Modules.Sound;
    using Modules.Triggers;
    using System.Collections.Generic;
    using System;

    [Serializable]
    public class PlaySoundAction : VOAction
    {
        #region [PlaySoundAction]

        public string sound { get; set; }
        
        #endregion

        #region [VOAction]

        override public void Execute(Dictionary<GlobalActionParam, System.Object> globalActionParams)
        {
            // Uses the manager's defaults: a free default source, a half-second deadline, and no
            // playing over a busy source. If no source is free, nothing plays.
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound(sound);
        }


		#endregion
	}
}
