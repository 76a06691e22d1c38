/*
 * Debug mode that shows the lazy batch of the batch manager service and lets it be paused or
 * resumed. The service is resolved through an EnsuredService wrapper, and nothing is drawn while
 * it is null. Each queued entry is listed by its command_name data value when that value is a
 * string, and otherwise by its Action.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.WebServices.Batches;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
    public class BatchDebugMode : AbstractDebugMode
    {
        private EnsuredService<IMessageBus> _ensuredBus = new EnsuredService<IMessageBus>();
        private EnsuredService<IBatchManager> _ensuredBatchManager = new EnsuredService<IBatchManager>();

        public BatchDebugMode() {}

        public override DebugViewCategory Category { get { return DebugViewCategory.MISC; } }

        public override string Name
        {
            get {
                return "Batch";
            }
        }

        public override string Description
        {
            get
            {
                return "The current Batch";
            }
        }

        public override int Priority
        {
            get
            {
                return 90;
            }
        }

        #region DebugMode
        public override void Show()
        {
            base.Show();
        }

        public override void Update(bool viewEnabled)
        {
            base.Update(viewEnabled);
        }
        #endregion

        #region AbstractDebugMode
        public override void PrintStaticContent()
        {
            
        }

        public override void PrintScrollViewContent()
        {
            if (_ensuredBatchManager.Service != null)
            {
                // Exactly one toggle button is drawn per frame, labeled according to the current
                // paused state.
                if (_ensuredBatchManager.Service.LazyBatch.IsPaused)
                {
                    if (UnityEngine.GUILayout.Button("Resume Lazy Batch"))
                    {
                        _ensuredBatchManager.Service.LazyBatch.Resume();
                    }
                }
                else
                {
                    if (UnityEngine.GUILayout.Button("Pause Lazy Batch"))
                    {
                        _ensuredBatchManager.Service.LazyBatch.Pause();
                    }
                }
                
                UnityEngine.GUILayout.Label("Current entries:");
                // When QueuedBatch is null, only the heading is drawn.
                if (_ensuredBatchManager.Service.LazyBatch.QueuedBatch != null)
                {
                    foreach (var each in _ensuredBatchManager.Service.LazyBatch.QueuedBatch)
                    {
                        object command;
                        // A missing command_name key or a non-string value falls back to showing
                        // the entry's Action.
                        if (each.Data.TryGetValue("command_name", out command) && command is string)
                        {
                            UnityEngine.GUILayout.Label("-CMD:"+(string)command);
                        }else
                        {
                            UnityEngine.GUILayout.Label("-" + each.Action);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
