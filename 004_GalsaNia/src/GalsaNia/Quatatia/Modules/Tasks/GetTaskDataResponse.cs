/*
 * A serializable holder for two arrays of task templates, Templates and Daily.
 */
using System;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	[Serializable]
	public class GetTaskDataResponse
	{
		public GetTaskDataResponse ()
		{
		}
		public VOTaskTemplate[] Templates { get; set; }
		public VOTaskTemplate[] Daily { get; set; }
	}
}
