/*
 * Popup view used for both task accept and hand-in dialogs. ProcessData copies the task, title,
 * close callback and provider id from AcceptTaskNotificationData into the view. LateInit then
 * hands the stored task to TaskView, which rebuilds its texts and lists when the task is assigned.
 */
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Modules.Villagers;

namespace GalsaNia.Quatatia.Modules.Tasks.Scripts
{
    public class AcceptTaskNotification : AbstractNotification<AcceptTaskNotificationData>
    {
        public Text NotificationTitle;

        public TaskViewModel TaskView;

        public ProviderImage ProviderImage;

        ITask _task;

        protected override void ProcessData(AcceptTaskNotificationData data)
        {
            _task = data.Task;
            _onClose = data.OnClose;
            if (NotificationTitle != null)
            {
                NotificationTitle.text = data.Title;
            }

            if (ProviderImage != null)
            {
                // A task without a provider sets the image's ProviderId to null.
                ProviderImage.ProviderId = data.Task.HasProvider() ? data.Task.ProviderId.Value : null;
            }
        }

        protected override void LateInit()
        {
            base.LateInit();

            // TaskView is not null-checked, so the prefab must assign it.
            TaskView.Task = _task;
        }
    }
}
