/*
 * Base for debug command variants: each names a sub-command, carries a string-keyed data
 * dictionary, and may override the empty execute and result hooks.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
	public abstract class AbstractDebugCommandVariation
	{
	    protected Dictionary<String, Object> _data = new Dictionary<String, Object>();

	    protected AbstractDebugCommandVariation()
	    {
			
	    }

	    public abstract String SubCommand { get;}

	    public Object Data {
	    	get{
	    		return _data;
	    	}

	    	protected set {
	    		// Assigning anything but a Dictionary<String, Object> throws InvalidCastException.
	    		_data = (Dictionary<String, Object>) value;
	    	}
	    }

	    public virtual void ExecuteCommand () {
			
	    }
		
	    public virtual void ActionDone(WebServices.DataTransfer.ExecutionBatchResult result)
	    {
			
	    }
	}
}
