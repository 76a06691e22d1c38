/*
 * Listing panel for the trigger manager's active triggers and, under a separate heading, the
 * triggers fired this session. Each row shows the trigger id, a block toggle and a "+" button that
 * adds the trigger to an expanded set. Expanded rows show the trigger's text and each condition's
 * progress against its target, and can hand the trigger to SelectedVisual for continuous display.
 * Two static toggles hide repeating or nonrepeating triggers from the filtered list.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Maintenance;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class TriggerDebugMode : AbstractListDebugMode<VOTrigger>
	{
		private bool _hideRepeating;
		private bool _hideNonRepeating;

		private EnsuredService<ITriggerManager> _triggers = new EnsuredService<ITriggerManager>();

		/// <summary>
		/// Membership decides for each row whether Draw shows the compact or the expanded form; "+"
		/// adds an entry and "-" removes it.
		/// </summary>
		private List<VOTrigger> _expandedTriggers = new List<VOTrigger>();
		private List<VOTrigger> _toExecuteAfterDrawing = new List<VOTrigger>();

		public override DebugViewCategory Category
		{
			get { return DebugViewCategory.Listing; }
		}

		public override string Name
		{
			get { return "Triggers"; }
		}

		public override string Description
		{
			get { return "The current triggers"; }
		}

		public override int Priority
		{
			get { return 90; }
		}

		protected override void UpdateList()
		{
			if (_triggers.Ensured)
			{
				// The registered trigger service must be a TriggerManager, because ActiveTriggers
				// is read from that concrete type.
				_myList = (_triggers.Service as TriggerManager).ActiveTriggers;
			}
		}

		private void DrawExpandedTrigger(VOTrigger t)
		{
			GUILayout.Label("--------" + t.Id + "--------", DebugView.LABEL_STYLE);
			GUILayout.Label(t.ToString(), DebugView.LABEL_STYLE);
			if (GUILayout.Button("-", DebugView.BUTTON_STYLE))
			{
				_expandedTriggers.Remove(t);
			}

			foreach (VOCondition vo in t.Conditions)
			{
				GUILayout.Label(vo.GetType().Name + ":" + vo.Progress + "/" + vo.Target, DebugView.LABEL_STYLE);
			}
		}

		/// <summary>
		/// Matches a callback that takes an object, so the trigger is cast back before it is drawn.
		/// </summary>
		void DebugDraw(object o)
		{
			DrawExpandedTrigger(o as VOTrigger);
		}

		protected override void Draw(VOTrigger t)
		{
			if (_expandedTriggers.Contains(t))
			{
				DrawExpandedTrigger(t);
				if (GUILayout.Button("Observe constantly"))
				{
					SelectedVisual.SetDebug(t, DebugDraw);
				}
			}
			else
			{
				GUILayout.Label("--------" + t.Id + "--------", DebugView.LABEL_STYLE);
				if (GUILayout.Button((t.Blocked ? "UnBlock": "Block"), DebugView.BUTTON_STYLE))
				{
					t.Blocked = !t.Blocked;
				}
				
				if (GUILayout.Button("+", DebugView.BUTTON_STYLE))
				{
					_expandedTriggers.Add(t);
				}
			}
		}

		protected override bool Filter(VOTrigger filterObj)
		{
			// With both toggles on, every trigger is hidden: a repeating one by the first check
			// and a nonrepeating one by the second.
			bool hide = false;
			if (_hideRepeating && filterObj.repeating)
			{
				hide = true;
			}

			if (_hideNonRepeating && !filterObj.repeating)
			{
				hide = true;
			}

			return (filterObj.Id.Value.Contains(_filter)) && !hide;
		}

		public override void PrintStaticContent()
		{
			_hideNonRepeating = GUILayout.Toggle(_hideNonRepeating, "Hide nonrepeating triggers");
			_hideRepeating = GUILayout.Toggle(_hideRepeating, "Hide repeating triggers");
		}

		public override void PrintScrollViewContent()
		{
			GUILayout.Label("Active Triggers", DebugView.LABEL_STYLE);
			base.PrintScrollViewContent();
			if (_triggers.Ensured)
			{
				GUILayout.Label("Triggered this session", DebugView.LABEL_STYLE);
				// Session triggers go straight to Draw without passing through Filter, so the id
				// filter and the hide toggles do not apply to them.
				foreach (var t in (_triggers.Service as TriggerManager).SessionTriggers)
				{
					this.Draw(t);
				}
			}
		}
	}
}
