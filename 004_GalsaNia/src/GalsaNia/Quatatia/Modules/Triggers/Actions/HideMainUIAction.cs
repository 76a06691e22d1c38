/*
 * Trigger action that shows or hides the main UI nodes through UIHandler.Instance, depending on
 * set_visible. A UIHandler must have been enabled first so that Instance is set.
 */
using GalsaNia.Quatatia.Helper;
using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Input.Scripts;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions {
  [Serializable]
  public class HideMainUIAction : VOAction {
    public HideMainUIAction() : base() {

		}
    
    public bool set_visible { get; set; }

    override public void Execute(Dictionary<GlobalActionParam, object> globalActionParams) {
		
      if (set_visible) 
        GalsaNia.Quatatia.Input.Scripts.UIHandler.Instance.Enable();
      else
        GalsaNia.Quatatia.Input.Scripts.UIHandler.Instance.Disable();

    }
  }
}
