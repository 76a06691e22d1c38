/*
 * An ExecutionBatch gathers ExecutionBatchEntry objects in QueuedBatch until Execute sends them.
 * Execute moves the queue to ExecutingBatch, collects each entry's server output in order and
 * passes that list to ExecutionDelegate. While ExecutingBatch is non-null, later Execute calls
 * send nothing and new entries wait in a fresh queue until Reset clears the executing list. Pause
 * blocks sending, and Resume sends once if the batch was paused. Entries added with a shared
 * action name are merged into one entry that holds several data instances.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.WebServices.Batches
{
	public class ExecutionBatch
	{
		public List<ExecutionBatchEntry> QueuedBatch;

		public List<ExecutionBatchEntry> ExecutingBatch;
		
		public VoidDelegate ExecutionDelegate;

		public readonly string Id;

		private bool _paused;

		public ExecutionBatch(string id)
		{
			Id = id;
		}
		
		public bool IsPaused
		{
			get { return _paused; }
		}
		
		public void AddBatchActionForEntity(IExecutionBatchTarget target, int cellX, int cellY, Dictionary<string,object> data)
		{
			ExecutionBatchEntry newEntry = new ExecutionBatchEntry();
			newEntry.Target = target;
			newEntry.CellX = cellX;
			newEntry.CellY = cellY;
			newEntry.Data = data;
			newEntry.UseMultipleDataInstances = false;
			AddBatchAction(newEntry);
		}

		/// <summary>
		/// The caller's dictionary is changed in place by adding "id", so one that already has an
		/// "id" key makes Add throw. Merging is keyed only on the action name, and the first
		/// entry's Target receives the result. For example, two calls with action "x" and ids "a"
		/// and "b" produce one entry whose output is action "x" with instances [{id:a},{id:b}].
		/// </summary>
		public void AddEntityToMultiBatchAction(IExecutionBatchTarget target, string action, string id, Dictionary<string, object> data)
		{
			if (QueuedBatch == null)
			{
				InitQueuedBatch();
			}
			if (data == null)
			{
				data = new Dictionary<string,object>();
			}
			data.Add("id", id);

			bool actionFound = false;
			foreach (ExecutionBatchEntry batchEntry in QueuedBatch)
			{
				if (batchEntry.Action == action) {
					batchEntry.DataInstances.Add(data);
					actionFound = true;
					break;
				}
			}

			if (!actionFound)
			{
				ExecutionBatchEntry newEntry = new ExecutionBatchEntry();
				newEntry.Target = target;
				// The cell is taken from the target entity when the action first appears. Later
				// merged instances do not change it.
				newEntry.CellX = target.GetEntity().Spatial.Cell.X;
				newEntry.CellY = target.GetEntity().Spatial.Cell.Y;
				newEntry.Action = action;
				newEntry.UseMultipleDataInstances = true;
				newEntry.DataInstances = new List<Dictionary<string,object>>();
				newEntry.DataInstances.Add(data);
				QueuedBatch.Add(newEntry);
			}
			
		}
		
		public void AddBatchAction(ExecutionBatchEntry newEntry)
		{
			if (QueuedBatch == null)
			{
				InitQueuedBatch();
			}
			QueuedBatch.Add(newEntry);
		}
		
		public void Pause()
		{
			_paused = true;
		}
		
		public void Resume()
		{
			if (_paused)
			{
				_paused = false;
				Execute();
			}
		}
		
		
		public void Execute()
		{
			if (_paused)
			{
				return;
			}
			// A batch still in flight blocks sending. Queued entries wait for Reset and a later
			// Execute.
			if (ExecutingBatch == null && QueuedBatch != null && QueuedBatch.Count > 0)
			{
				//Modify placeholder data
				foreach (ExecutionBatchEntry entry in QueuedBatch)
				{
					// Values from AssemblingData overwrite the keys of the same name in Data just
					// before sending. For example, {"count":3} sets Data["count"] to 3. Any entry
					// that has AssemblingData must therefore also have a non-null Data.
					if (entry.AssemblingData != null) {
						foreach (KeyValuePair<string, int> pair in entry.AssemblingData)
						{
							entry.Data[pair.Key] = pair.Value;
						}
					}
				}

				//Execute Batch
				ExecutingBatch = QueuedBatch;
				// Nulling the queue makes the next add start a new list, so entries added while
				// waiting for a reply cannot end up in ExecutingBatch.
				QueuedBatch = null;
				
				List<Dictionary<string, object>> dataList = new List<Dictionary<string, object>>();
				for (int i = 0; i < ExecutingBatch.Count; i++) 
				{
					dataList.Add(ExecutingBatch[i].GetServerCallOutput());
				}

				// ExecutionDelegate must have been set before this point. BatchManager sets it in
				// its constructor.
				ExecutionDelegate(this, dataList);
			}
		}
		
		/// <summary>
		/// Drops both lists, discarding unsent entries as well as any batch awaiting a reply.
		/// </summary>
		public void DeInitialize()
		{
			ExecutingBatch = null;
			QueuedBatch = null;
		}
		
		/// <summary>
		/// Only the executing list is cleared; queued entries stay and go out on the next Execute.
		/// </summary>
		public void Reset()
		{
			ExecutingBatch = null;
		}
		
		private void InitQueuedBatch()
		{
			QueuedBatch = new List<ExecutionBatchEntry>();
		}
		
		public delegate void VoidDelegate(ExecutionBatch batch, List<Dictionary<string, object>> serverCallOutpit);
	}

	public class ExecutionBatchEntry
	{
		public IExecutionBatchTarget Target;
		public int CellX;
		public int CellY;

		public bool UseMultipleDataInstances;
		public Dictionary<string,object> Data;
		public Dictionary<string,int> AssemblingData;

		public string Action;
		public List<Dictionary<string,object>> DataInstances;

		public ExecutionBatchEntry ()
		{
		}

		/// <summary>
		/// For single entries the Data dictionary itself is returned, so its contents are what get
		/// sent. Merged entries produce an "action" key plus an "instances" list.
		/// </summary>
		public Dictionary<string, object> GetServerCallOutput()
		{
			if (UseMultipleDataInstances)
			{
				return new Dictionary<string, object>{ { "action", Action}, { "instances", DataInstances } };
			} else {
				return Data;
			}
		}
	}
}
