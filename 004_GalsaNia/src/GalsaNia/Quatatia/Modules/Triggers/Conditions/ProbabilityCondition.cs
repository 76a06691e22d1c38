/*
 * Condition that holds only a probability value; it subscribes to nothing, so its progress stays 0
 * unless something outside sets it.
 */
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	
	
	public class ProbabilityCondition : VOCondition
	{
		public ProbabilityCondition()
		{
		}
		
		public int probability {
			get;
			set;
		}
		
		protected override int CalcProgress ()
		{
			return 0;
		}

		
		protected override void Init ()
		{
		}

		public override string GetProgressText ()
		{
			return "Dont use in frontend";
		}
	}
}
