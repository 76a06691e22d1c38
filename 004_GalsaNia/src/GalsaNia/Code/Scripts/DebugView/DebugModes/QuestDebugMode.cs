/*
 * Lists the current quests with a filter and a detail view for the selected one. UpdateList
 * refills the shared list from the TaskManager and selects the first task, so each refresh resets
 * the selection. DrawSelected and GetSelectedName then read that selection. A task is named by its
 * template ID, or, for a Task without one, by its daily template ID.
 */
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using UnityEngine;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
	public class QuestDebugMode : AbstractListableDebugMode<ITask>
	{
		public QuestDebugMode()
		{
			
		}

		public override DebugViewCategory Category
		{
			get
			{
				return DebugViewCategory.Listing;
			}
		}

		public override string Name
		{
			get { return "Quests"; }
		}

		public override string Description
		{
			get { return "Allows you to see the current quests"; }
		}

		public override int Priority
		{
			get { return 103; }
		}

		public override void Show()
		{
			base.Show();
		}
		
		protected override void UpdateList()
		{
			// Clearing first keeps tasks from piling up across refreshes. If
			// ServiceLocator.Instance is null, the list stays empty.
			_myList.Clear();

		    if (ServiceLocator.Instance != null)
		    {

		        TaskManager manager = ServiceLocator.Instance.GetService<ITaskManager>() as TaskManager;

		        _myList.AddRange(manager.GetTasks());
		        // FirstOrDefault yields null for an empty list, so the selection is cleared when
		        // there are no tasks.
		        SetSelected(_myList.FirstOrDefault());
		    }
		}

		protected override bool Filter(ITask filterObj)
		{
			string id = null;

			if (filterObj != null)
			{
				if (filterObj.TaskTemplateId != null)
				{
					id = filterObj.TaskTemplateId.Value;
				}
				else if (filterObj is Task && (filterObj as Task).DailyTaskTemplateId!=null)
				{
					id = (filterObj as Task).DailyTaskTemplateId.Value;
				}
			}

			// A task with neither ID never matches, even with an empty filter. A task with an ID
			// matches an empty filter, since every string contains the empty string.
			return id != null ? id.Contains(_filter) : false;
		}

		protected override void DrawSelected()
		{
			
			if (_selected != null)
			{
				GUILayout.Label("Name:"+_selected.Name);
				GUILayout.Label("State:"+_selected.State);
				GUILayout.Label("----Conditions----");
				foreach (VOCondition condition in _selected.Conditions)
				{
					GUILayout.Label(condition.ToString());
				}
			}
		}

		protected override string GetSelectedName()
		{
			// Uses the same ID fallback as Filter and ends in a placeholder when neither ID is
			// set. It dereferences _selected directly, so it expects a selection to exist.
			return _selected.TaskTemplateId!=null?_selected.TaskTemplateId.Value:_selected is Task && (_selected as Task).DailyTaskTemplateId!=null?(_selected as Task).DailyTaskTemplateId.Value:"##No name##";
		}
	}
}
