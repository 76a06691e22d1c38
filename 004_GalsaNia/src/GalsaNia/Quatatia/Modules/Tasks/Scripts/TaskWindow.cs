/*
 * Lists the started tasks of type Task in a swipe list and lets the player finish the task on the
 * current page. Init builds the list provider once, subscribes to page changes, loads the filtered
 * tasks, and jumps to the task carried by the window action if there is one. Each page change
 * re-reads the first task on the current page. A finish button appears when that task has no
 * provider and all its conditions are fulfilled, and the provider image is shown for any task.
 * OnFinishTask redeems the task and closes the window, and DeInit removes the page-change handler.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Modules.Windows;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Villagers;

namespace GalsaNia.Quatatia.Modules.Tasks.Scripts
{
	public class TaskWindow : BaseWindow<TaskWindowAction>
	{
		public SwipeListConfig TaskListConfig;
		public Button FinishTaskButton;
		public ProviderImage ProviderImage;

		/// <summary>
		/// Binds TaskViewModel views to ITask items through UpdateTask and ResetTask.
		/// </summary>
		private SwipeListContentProvider<TaskViewModel,ITask> _taskListProvider;
		private ITaskManager _taskManager;

		
		protected override void registerServices() {
			base.registerServices();

			_taskManager = _serviceLocator.GetService<ITaskManager>();
		}

		protected override void Init() {
			base.Init();

			// The provider survives DeInit, so a reopened window reuses it, while the page-change
			// handler is attached on every Init and detached in DeInit.
			if (_taskListProvider == null) {
				_taskListProvider = new SwipeListContentProvider<TaskViewModel,ITask>(TaskListConfig);
				_taskListProvider.UpdateDelegate = UpdateTask;
				_taskListProvider.ResetDelegate = ResetTask;
			}
			_taskListProvider.OnSubsetChanged += _taskListProvider_OnSubsetChanged;

			RefreshTasks();
			
			// The window can be opened without an action or without a selected task. The jump
			// matches by reference through FindSelectedTask.
			if (_windowAction != null && _windowAction.SelectedTask != null) {
				//jump
				_taskListProvider.JumpToItem(FindSelectedTask);
			}
		}

		protected override void DeInit() {
			base.DeInit();

			if (_taskListProvider != null) {
				_taskListProvider.OnSubsetChanged -= _taskListProvider_OnSubsetChanged;
			}
		}

		private void _taskListProvider_OnSubsetChanged(object sender, System.EventArgs e) {
			ITask task = GetCurrentTask();
			// The button is only visible when the current page has a task, that task has no
			// provider, and it may be fulfilled.
			FinishTaskButton.gameObject.SetActive(task != null && !task.HasProvider() && task.MayFulfill());
			if (FinishTaskButton.gameObject.activeSelf) {
				FinishTaskButton.interactable = task.MayFulfill();
			}

			if (ProviderImage != null && task != null) {
				ProviderImage.gameObject.SetActive(true);
				// A task without a provider still shows the image, with a null ProviderId.
				ProviderImage.ProviderId = task.HasProvider() ? task.ProviderId.Value : null;
			}
			else if (ProviderImage != null) {
				ProviderImage.gameObject.SetActive(false);
			}
		}

		private ITask GetCurrentTask() {
			IEnumerable<ITask> currentTasks = _taskListProvider.GetSubset(_taskListProvider.CurrentPageIndex);
			return currentTasks.FirstOrDefault();
		}

		public void OnFinishTask() {
			ITask task = GetCurrentTask();
			// Repeats the button's visibility check before redeeming, so nothing happens on an
			// empty page or for provider tasks.
			if (task != null && !task.HasProvider() && task.MayFulfill()) {
				RedeemTaskCommand cmd = new RedeemTaskCommand(task, _taskManager);
				cmd.Execute();
				OnClosed();
			}
		}

		private bool FindSelectedTask(ITask task) {
			return task == _windowAction.SelectedTask;
		}

		private void RefreshTasks() {
			// Challenges and tasks in any other state are left out of the list.
			IEnumerable<ITask> tasks = _taskManager.GetTasks().Where(e => e.State == TaskState.Started && e.TaskType == TaskType.Task);
			
			_taskListProvider.UpdateData(tasks, false);
			TaskListConfig.UpdateDataProvider(_taskListProvider);
		}

		/// <summary>
		/// Called by the provider to bind a view to its item. ResetTask clears the binding when the
		/// view is released.
		/// </summary>
		private void UpdateTask(TaskViewModel comp, ITask data, int index) {
			comp.Task = data;
		}

		private void ResetTask(TaskViewModel comp, int index) {
			comp.Task = null;
		}
	}

	/// <summary>
	/// Carries an optional task that the window scrolls to when it opens.
	/// </summary>
	public class TaskWindowAction : BaseWindowAction
	{
		public TaskWindowAction(ITask selectedTask) {
			SelectedTask = selectedTask;
		}

		public ITask SelectedTask{ get; private set; }
	}
}
