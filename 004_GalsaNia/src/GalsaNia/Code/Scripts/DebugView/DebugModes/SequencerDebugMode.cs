/*
 * Records a text history for each SequenceMachine handed to OnSequencerCreated and shows it for
 * the selected machine. The static Instance points at the most recently constructed mode, which
 * gives other code a way to report new machines. Each machine's abort, progress and complete
 * events append a line to its own list in _sequencer, and DrawSelected prints that list.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Sequencer;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class SequencerDebugMode : AbstractListableDebugMode<SequenceMachine>
	{
		public static SequencerDebugMode Instance { get; private set; }

		private Dictionary<SequenceMachine, List<string>> _sequencer=new Dictionary<SequenceMachine, List<string>>();

		public SequencerDebugMode()
		{
			Instance = this;
		}

		public override string Name { get { return "Sequencerdebugging"; } }
		public override string Description { get { return "Allows you to see the current state of the sequencers"; } }

		public override int Priority { get { return 100; } }

		public void OnSequencerCreated(SequenceMachine obj)
		{
			// The lambdas capture obj, so each event writes into that machine's own history.
			obj.OnAbort+= () => SequenceAborted(obj);
			obj.OnProgress += (x) => SequenceProcessed(obj,x);
			obj.OnComplete+= () => SequenceCompleted(obj);

			// Dictionary.Add throws ArgumentException if the same machine is registered twice. The
			// machine is also added to the base list so it can be selected.
			_sequencer.Add(obj, new List<string>());
			_myList.Add(obj);
		}

		private void SequenceAborted(SequenceMachine machine)
		{
			_sequencer[machine].Add("--Failed--");
		}

		private void SequenceProcessed(SequenceMachine machine, int newIndex)
		{
			// A progress event to index 3 appends "Current state:3".
			_sequencer[machine].Add("Current state:"+newIndex);
		}

		private void SequenceCompleted(SequenceMachine machine)
		{
			_sequencer[machine].Add("--Completed--");
		}

		protected override bool Filter(SequenceMachine filterObj)
		{
			// && binds tighter than ?:, so a null machine or a null filter passes. Otherwise the
			// machine's Tag must contain the filter text.
			return filterObj != null && _filter!=null ? filterObj.Tag.Contains(_filter) : true;
		}

		protected override void DrawSelected()
		{
			if (_selected != null)
			{
			
				foreach (string s in _sequencer[_selected])
				{
					GUILayout.Label(s);
				}

				if (GUILayout.Button("Clear"))
				{
					// Clear empties the history only; the machine stays registered and keeps
					// logging new events.
					_sequencer[_selected].Clear();
				}
			}
		}

		protected override string GetSelectedName()
		{
			return _selected != null ? _selected.Tag : string.Empty;
		}
	}
}
