/*
 * Drives the quest markers and quest buttons of one game entity, using the task manager's tasks
 * whose ProviderId equals the entity's dialogue provider name and that aren't yet Redeemed.
 * UpdateSimulation publishes show or hide bulletin messages and shows or hides pins for tasks
 * waiting to be accepted (Active) or ready to hand in (Started with MayFulfill true).
 * GetButtonConfig turns the same tasks into context menu buttons whose clicks start a dialogue and
 * set _dialogueStarted. When the dialogue manager reports a finished dialogue, OnDialogueFinished
 * matches it to a task and opens an accept or hand-in popup, whose callbacks run the accept or
 * redeem command and publish a context menu refresh. The context menu callbacks set a flag that
 * hides the markers while the menu is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.InfoBulletin;
using GalsaNia.Quatatia.Modules.InfoBulletin.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Tasks.Scripts;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class EntityTaskModule : IDisposable, IGameEntityModule, IContextMenuVisibilityHandler, IBulletinProvider, IContextMenuButtonProvider, ISimulationListener
    {
        #region Pin Configs

        /// <summary>
        /// Pin for an entity with a task in Active state; Mathf.Infinity is passed as the third
        /// constructor argument, and all three pins share the same OffsetY and Depth.
        /// </summary>
        protected readonly PinConfig PIN_QUEST_AVAILABLE = new PinConfig("quest_available", PinBaseType.Info, Mathf.Infinity) { PinBaseType = PinBaseType.Info, IconName = "quest", OffsetY = 100, Depth = 2 };

        protected readonly PinConfig PIN_QUEST_ACTIVE = new PinConfig("quest_active", PinBaseType.Info, Mathf.Infinity) { PinBaseType = PinBaseType.Info, IconName = "quest_unfertig", OffsetY = 100, Depth = 2 };

        /// <summary>
        /// Pin for a Started task whose MayFulfill returns true; in UpdateSimulation it takes
        /// precedence over the available pin.
        /// </summary>
        protected readonly PinConfig PIN_QUEST_FINISHED = new PinConfig("quest_finished", PinBaseType.Info, Mathf.Infinity) { PinBaseType = PinBaseType.Info, IconName = "quest_abgeben", OffsetY = 100, Depth = 2 };

        #endregion

        /// <summary>
        /// Subscribes to the dialogue manager's finished event, which Dispose removes again;
        /// pinModule.Owner must already be set here, because the agent module is looked up from it.
        /// </summary>
        public EntityTaskModule(PinModule pinModule, IMessageBus messageBus, ITaskManager taskManager, IDialogueProvider dialogueProvider, IDialogueManager dialogueManager)
        {
            _pinModule = pinModule;
            _messageBus = messageBus;
            _taskManager = taskManager;
            _dialogueManager = dialogueManager;
            _dialogueProvider = dialogueProvider;

            _dialogueManager.OnDialogueFinished += OnDialogueFinished;

            _agentModule = _pinModule.Owner.GetModule<AgentModule>();
        }
        ITaskManager _taskManager;
        IDialogueProvider _dialogueProvider;
        IDialogueManager _dialogueManager;
        PinModule _pinModule;
        /// <summary>
        /// Set when one of this module's buttons starts a dialogue. OnDialogueFinished ignores
        /// every finished dialogue while it is false, because every subscribed module receives the
        /// dialogue manager's event. The handler clears it only once a task matches.
        /// </summary>
        bool _dialogueStarted = false;

        #region IGameEntityModule implementation

        public GameEntity Owner
        {
            get;
            set;
        }

        #endregion

        #region IBulletinProvider Members

        public GameObject BulletinTarget
        {
            get
            {
                // A null Owner yields no target; casting Renderer to MeshRenderModule throws
                // InvalidCastException if the owner uses another renderer type.
                if (Owner == null)
                    return null;

                return ((MeshRenderModule)Owner.Renderer).PrefabInstance;
            }
        }

        #endregion

        #region ISimulationListener Members

        public void AdvanceSimulation(ParkState state)
        {
        }

        #endregion

        #region task stuff

        /// <summary>
        /// Determine if a quest is available. (Is tasks in unfinished state)
        /// </summary>
        public bool QuestAvailable
        {
            get
            {
                // Same test as the first branch of UpdateSimulation, but without the context menu
                // check.
                return GetActiveTasks().Any(t => t.State == TaskState.Active) && ((MeshRenderModule)Owner.Renderer).PrefabInstance != null;
            }
        }

        public bool QuestFinishAvailable
        {
            get
            {
                // Started tasks whose MayFulfill returns false are left out, so this is true only
                // when at least one accepted task can be handed in.
                return GetActiveTasks().Any(t => t.State == TaskState.Started && t.MayFulfill());
            }
        }

        IMessageBus _messageBus;

        private IEnumerable<ITask> GetActiveTasks()
        {
            // Deferred LINQ query: each enumeration calls GetTasks again and rereads the states.
            // Started tasks that are not yet fulfillable stay in the set; only Redeemed ones drop
            // out.
            return _taskManager.GetTasks().Where(t => t.ProviderId == _dialogueProvider.DialogueProviderName && t.State != TaskState.Redeemed);
        }

        public void UpdateSimulation()
        {
			// activeTasks is enumerated twice below, and each enumeration queries the task manager
			// again.
			var activeTasks = GetActiveTasks();
            // Holds the one pin to show after both checks. If both checks hold, the finished pin
            // overwrites the available one, and this pass neither shows nor hides the available
            // pin.
            PinConfig pin = null;
			// While the context menu is open, both markers are hidden even if tasks qualify; a
			// missing prefab instance also hides them.
			if (!_contextMenuOpen && activeTasks.Any(t => t.State == TaskState.Active) && ((MeshRenderModule)Owner.Renderer).PrefabInstance != null)
            {
				_messageBus.Publish(new ShowBulletinMessage(this, BulletinType.QuestAvailable, this));
                pin = PIN_QUEST_AVAILABLE;
            }
            else
            {
                _messageBus.Publish(new HideBulletinMessage(this, BulletinType.QuestAvailable, this));
                _pinModule.HidePin(PIN_QUEST_AVAILABLE);
            }

            if (!_contextMenuOpen && activeTasks.Any(t => t.State == TaskState.Started && t.MayFulfill()) && ((MeshRenderModule)Owner.Renderer).PrefabInstance != null)
            {
                _messageBus.Publish(new ShowBulletinMessage(this, BulletinType.QuestFinished, this));
                pin = PIN_QUEST_FINISHED;
            }
            else
            {
                _messageBus.Publish(new HideBulletinMessage(this, BulletinType.QuestFinished, this));
                _pinModule.HidePin(PIN_QUEST_FINISHED);
            }

            // ShowPin runs after the hides, so each call shows at most one pin.
            if (pin != null)
            {
                _pinModule.ShowPin(pin);
            }
        }
        #endregion

        #region IContextMenuButtonProvider Members

        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
        {
            // Lazy iterator: dialogues are looked up only when the menu enumerates the buttons.
            // There is one button per Active task and one per Started task with MayFulfill true;
            // other started tasks get none.
            foreach (var task in GetActiveTasks())
            {
                if (task.State == TaskState.Active)
                {
                    var dialogue = _dialogueManager.GetDialogueById(task.AcceptInfo.DialogueId);
                    yield return CreateContextButton(task, dialogue, "quest");
                }
                else if (task.State == TaskState.Started && task.MayFulfill())
                {
                    var dialogue = _dialogueManager.GetDialogueById(task.RedeemInfo.DialogueId);
                    yield return CreateContextButton(task, dialogue, "quest_abgeben");
                }
            }
        }

        private ContextMenuButtonConfig CreateContextButton(ITask task, IDialogueTemplate template, string icon)
        {
            // The tooltip key depends on state alone: every non-Active task passed in gets the
            // tooltip_task_finish key. Both keys substitute the task name for taskname.
            var toolTip = task.State == TaskState.Active ? Loca.Get("tooltip_task_new", "taskname", task.Name) :
                Loca.Get("tooltip_task_finish", "taskname", task.Name);

            return new ContextMenuButtonConfig 
            {
                Icon = icon,
                DialogueText = template.text,
                Priority = -4, 
                CloseOnClick = false, 
                ToolTip = toolTip, 
                Animated = true,
                ClickDelegate = (b) => 
                {
                    // The flag is set before StartDialogue, so OnDialogueFinished accepts the
                    // result even if the dialogue finishes during that call.
                    _dialogueStarted = true;
                    _dialogueManager.StartDialogue(Owner, _dialogueProvider, (IDialogueText)template.text, false);
                }
            };
        }

        #endregion

        #region Dialogue stuff

        void OnDialogueFinished(IDialogueTemplate dialogue, GameEntity owner)
        {
            if (!_dialogueStarted)
                return;

            // Matches the finished dialogue's Id against each task's accept or redeem dialogue id,
            // skipping null ids so that two nulls never match. The first match among this
            // provider's unredeemed tasks wins.
            ITask task = GetActiveTasks().FirstOrDefault(t => dialogue.Id != null && ((t.AcceptInfo.DialogueId != null && t.AcceptInfo.DialogueId == dialogue.Id) || (t.RedeemInfo.DialogueId != null && t.RedeemInfo.DialogueId == dialogue.Id)));

            // With no match the flag stays set, so a later finished dialogue can still be handled.
            if (task == null)
                return;

            _dialogueStarted = false;

            // Active task: popup with a decline button that has no callback and an accept button
            // bound to OnTaskAccepted.
            if (task.State == TaskState.Active)
            {
                var data = new AcceptTaskNotificationData
                {
                    Task = task,
                    Title = Loca.Get("popup_accept_task_title"),
                };
                var buttons = new[]
                {
                new NotificationButton(Loca.Get("decline_task")),
                new NotificationButton(Loca.Get("accept_task"), OnTaskAccepted, NotificationButtonType.Green)
            };
                _messageBus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(AcceptTaskNotification), buttons, data)));
            }
            else if (task.State == TaskState.Started && task.MayFulfill())
            {
                var data = new AcceptTaskNotificationData
                {
                    Task = task,
                    Title = Loca.Get("popup_finished_task_title"),
                    OnClose = (not) =>
                    {
                        var redeemTask = new RedeemTaskCommand(task, _taskManager);
                        redeemTask.Execute();
                        _messageBus.Publish(new RefreshContextMenuMessage(this));
                    }
                };

                var buttons = new[]
                {
                    
                    new NotificationButton(Loca.Get("alert_button_ok"))
                };

                _messageBus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(AcceptTaskNotification), buttons, data)));
            }
        }

        /// <summary>
        /// The task is read back from the notification's data, which is the
        /// AcceptTaskNotificationData built in OnDialogueFinished; the cast throws for any other
        /// data type.
        /// </summary>
        void OnTaskAccepted(INotification notification)
        {
            var data = (AcceptTaskNotificationData)notification.GetData();
            var acceptTask = new AcceptTaskCommand(data.Task);
            acceptTask.Execute();
            _messageBus.Publish(new RefreshContextMenuMessage(this));
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Hides both bulletins this module may have shown and detaches from the dialogue manager,
        /// so a disposed module no longer reacts to finished dialogues.
        /// </summary>
        public void Dispose()
        {
            _messageBus.Publish(new HideBulletinMessage(this, BulletinType.QuestAvailable, this));
            _messageBus.Publish(new HideBulletinMessage(this, BulletinType.QuestFinished, this));
            _dialogueManager.OnDialogueFinished -= OnDialogueFinished;
        }

        #endregion

        AgentModule _agentModule;
        /// <summary>
        /// True between OnContextMenuOpened and OnContextMenuClosed; UpdateSimulation hides both
        /// markers while it is set.
        /// </summary>
        bool _contextMenuOpen = false;

        #region IContextMenuVisibilityHandler implementation

        public void OnContextMenuPreOpen()
        {
        }

        public void OnContextMenuOpened()
        {
            _contextMenuOpen = true;
        }

        public void OnContextMenuClosed()
        {
            _contextMenuOpen = false;
        }

        #endregion
    }
}
