using System.Collections.Generic;
using System.Linq;
using GalsaNia.Animations.Config;

namespace GalsaNia.Animations
{
    /// <summary>
    /// A live view of one controller for the debug screen: its states, their animations and what
    /// plays now. Empty before the controller is initialized.
    /// </summary>
    public class AutoAnimationDebugInfo
    {
        private readonly AutoAnimationController _controller;

        public AutoAnimationDebugInfo(AutoAnimationController controller)
        {
            _controller = controller;
        }

        public IEnumerable<string> States
        {
            get
            {
                AutoAnimationConfig states = _controller.StateConfig;
                return states != null ? states.States.Select(state => state.Name) : Enumerable.Empty<string>();
            }
        }

        public string CurrentStateName
        {
            get { return _controller.CurrentStateName; }
        }

        /// <summary>
        /// The config of the item playing now, or null.
        /// </summary>
        public AutoAnimationAnimConfig CurrentAnimation
        {
            get
            {
                AutoAnimationPlaybackItem item = _controller.CurrentPlaybackItem;
                return item != null ? item.Config : null;
            }
        }

        public IEnumerable<AutoAnimationAnimConfig> GetAnimations(string stateName)
        {
            AutoAnimationConfig states = _controller.StateConfig;
            AutoAnimationStateConfig state = states != null ? states.GetState(stateName) : null;
            return state != null ? state.Animations : Enumerable.Empty<AutoAnimationAnimConfig>();
        }
    }
}
