/*
 * An on-screen debug console. A static Log method keeps a bounded queue of recent lines on the
 * last-awakened instance, and OnGUI prints them at the top left. OnGUI also draws a button that
 * pauses or resumes the batch manager's lazy batch, depending on its current state. Log calls made
 * before any instance has woken are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalsaNia.Quatatia.WebServices.Batches;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Test
{
    public class BilloKonsole : MonoBehaviour
    {
        /// <summary>
        /// The last component to run Awake becomes the target of every Log call.
        /// </summary>
        public static BilloKonsole Instance;
        public int QueueSize = 20;

        private EnsuredService<IBatchManager> _ensuredBatchManager = new EnsuredService<IBatchManager> ();

        public  void Awake()
        {
            Instance = this;
            Log("BilloconsoleActive");
        }

        public Queue<string> LogQueue = new Queue<string>();

        public static void Log(string entry)
        {
            if (Instance != null)
            {
                Instance.LogQueue.Enqueue(entry);
                // Drops the oldest entries until the queue fits. A while loop rather than a single
                // check also trims the backlog after QueueSize is lowered. With QueueSize 20, the
                // 21st entry pushes out the first.
                while (Instance.LogQueue.Count > Instance.QueueSize)
                {
                    Instance.LogQueue.Dequeue();
                }
            }
        }

        public void OnGUI()
        {
            if (Instance != null)
            {
                GUILayout.Label(string.Join("\n", Instance.LogQueue.ToArray()));
            }

            // A 200×100 area on the right edge, starting at half the screen height.
            GUILayout.BeginArea(new Rect(Screen.width - 200, Screen.height / 2, 200, 100));
            // The button label and its action follow the current pause state, so one button
            // toggles the batch.
            if (_ensuredBatchManager.Service.LazyBatch.IsPaused)
            {
                if (GUILayout.Button("Resume Lazy Batch"))
                {
                    _ensuredBatchManager.Service.LazyBatch.Resume();
                }
            }
            else
            {
                if (GUILayout.Button("Pause Lazy Batch"))
                {
                    _ensuredBatchManager.Service.LazyBatch.Pause();
                }
            }
            GUILayout.EndArea();
        }
    }
}
