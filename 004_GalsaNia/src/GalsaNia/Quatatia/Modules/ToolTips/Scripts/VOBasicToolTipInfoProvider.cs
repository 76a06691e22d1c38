/*
 * Plain settable implementation of IBasicToolTipInfoProvider. BasicToolTipInfo reads all five
 * values whenever its Data is assigned.
 */
using GalsaNia.Quatatia.Payment;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.ToolTips.Scripts
{
	public class VOBasicToolTipInfoProvider : IBasicToolTipInfoProvider
	{
		public VOBasicToolTipInfoProvider()
		{
		}

		#region Implementation of IBasicToolTipInfoProvider

		public string Title { get; set; }
		public string Description { get; set; }
		public string ErrorMessage { get; set; }
		public IBasePrice Price { get; set; }

		public int Energy { get; set; }

		#endregion
	}
}
