/*
 * Shows every statistic as a key:value line, filtered by a substring typed into a field at the top
 * of the scrolling area. The stats collection is read from the concrete Statistics service on
 * every GUI pass.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Statistics;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class StatisticsDebugMode : AbstractDebugMode
	{

		private string _filter = string.Empty;

		public StatisticsDebugMode()
		{
		}

		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.Listing; }
		}

		public override string Name
		{
			get { return "Statistics"; }
		}

		public override string Description
		{
			get { return "Current stats"; }
		}

		public override int Priority
		{
			get { return 101; }
		}

		public override void Show()
		{
			base.Show();
		}

		public override void Update(bool viewEnabled)
		{
			base.Update(viewEnabled);
		}

		public override void PrintStaticContent()
		{
			
		}

		public override void PrintScrollViewContent()
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Filter:");
			_filter=GUILayout.TextField(_filter);
			GUILayout.EndHorizontal();

			var stats = ((ServiceLocator.Instance.GetService<IStatistics>() as Statistics).Stats);
			// Any exception thrown while listing is caught and ignored. Entries drawn before it
			// stay, and the rest are skipped for this pass.
			try
			{
				foreach (var stat in stats)
				{
					// An empty or null filter shows all entries. Otherwise a key must contain the
					// filter text, matched case-sensitively.
					if (_filter == string.Empty || _filter == null || stat.Key.Contains(_filter))
					{
						GUILayout.Label("-" + stat.Key + ":" + stat.Value);
					}
				}
			}
			catch
			{
				
			}
		}

		public override void DrawGizmos()
		{
			base.DrawGizmos();
		}
	}
}
