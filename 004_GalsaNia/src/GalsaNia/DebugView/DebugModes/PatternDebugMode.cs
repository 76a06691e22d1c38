/*
 * Lists the known pattern names from the pattern manager as plain labels, narrowed by the base
 * list mode's filter text. UpdateList copies the concrete PatternManager's KnownPatterns into a
 * new list. While the service is not ensured, it keeps the previous list.
 */
using System.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Items.Patterns;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Code.Scripts.DebugView;

namespace GalsaNia.DebugView.DebugModes
{
	class PatternDebugMode : AbstractListDebugMode<string>
	{
		private EnsuredService<IPatternManager> _repository = new EnsuredService<IPatternManager>();

		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.Listing; }
		}

		public override string Name
		{
			get { return "Pattern Repository"; }
		}

		public override string Description
		{
			get { return "Patternrepository"; }
		}

		public override int Priority
		{
			get { return 70; }
		}

		

		protected override void UpdateList()
		{
			if (_repository.Ensured)
			{
			    _myList = (_repository.Service as PatternManager).KnownPatterns.ToList();
			}
		}

		protected override void Draw(string t)
		{
			GUILayout.Label(t);
		}

		protected override bool Filter(string filterObj)
		{
			// Ordinal, case-sensitive substring match against the pattern name itself.
			return filterObj.Contains(_filter);
		}
	}
}
