/*
 * Redeems a task. Generated tasks are removed from the task manager, and all others are moved to
 * Redeemed. The command then runs each redeem action with the task in the shared parameters and
 * cleans up every condition, recording both sets of parameters for AddTransferData. Next it plays
 * a sound, logs the task, publishes TaskRedeemedMessage and, if a provider id is set, bumps that
 * provider's statistic. PlayExecutionEffects later spawns flying collect effects for XP and
 * balance rewards.
 */
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using System.Collections;
using GalsaNia.Quatatia.User.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Sound;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class RedeemTaskCommand : AbstractCommand
    {
        private ITask _task;
        private List<Dictionary<string, object>> _actionParams, _conditionParams;
        private ITaskManager _taskManager;

        public RedeemTaskCommand(ITask task, ITaskManager taskManager) 
        {
            _task = task;
            _taskManager = taskManager;
            _actionParams = new List<Dictionary<string, object>>();
            _conditionParams = new List<Dictionary<string, object>>();
        }

        public override string CommandName {
            get
            {
                return "redeemTask";
            }
        }

        protected override void ExecuteCommand() 
        {
            // Generated tasks are removed without a state change, and other tasks are marked
            // Redeemed. Both happen before any reward action runs.
            if (_task.Flags.Contains(TaskFlag.Generated))
            {
                _taskManager.RemoveTask(_task);
            } else {
                _task.ChangeState(TaskState.Redeemed);
            }

            var globalParams = new Dictionary<GlobalActionParam, object>();
            // Redeem actions, unlike accept actions, can read the task under
            // GlobalActionParam.Task.
            globalParams.Add(GlobalActionParam.Task, _task);

            foreach (var action in _task.RedeemInfo.Actions) {
                action.Execute(globalParams);
                _actionParams.Add(action.GetParams());
            }

            // Each condition is cleaned up before its parameters are read, and the parameters go
            // into _conditionParams in condition order.
            foreach (var condition in _task.Conditions) {
                condition.CleanUp();
                _conditionParams.Add(condition.GetParams());
            }

            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("quest_complete");
            _taskManager.CreateLogEntry(_task);
            _messageBus.Publish(new TaskRedeemedMessage(this, _task));

            // The statistic key joins the provider id with a suffix, so a provider id "p1"
            // increments "p1_tasks_finished" by 1.
            if (_task.ProviderId!=null) {
                _statistics.IncrementStat(_task.ProviderId+"_tasks_finished", 1);
            }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("task_instance_id", _task.Id);
            data.Add("action_params", _actionParams);
            data.Add("condition_params", _conditionParams);
        }

        protected override System.Collections.IEnumerator PlayExecutionEffects()
        {
            yield return base.PlayExecutionEffects();

            // One effect is published per XP or balance action. Any other action type spawns
            // nothing.
            foreach (var action in _task.RedeemInfo.Actions) {
                if (action is IXpAction) {
                    IXpAction xpAction = (IXpAction)action;
                    // The effect starts at the player's current cell, mapped to UI coordinates,
                    // and flies to the level bar's XP drop location.
                    var screenPos = WorldGUIUtils.World2UIPosition(Player.PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
                    var effect = new CollectEffect(IconUtils.GetIcon("char_star"), screenPos, LevelBar.Instance.XP_DROP_LOCATION, xpAction.Amount);
                    _messageBus.Publish(new EffectMessage(this, effect));
                } else if (action is IBalanceAction) {
                    IBalanceAction balanceAction = (IBalanceAction)action;
                    var screenPos = WorldGUIUtils.World2UIPosition(Player.PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
                    // Both the icon and the drop target depend on the action's currency, so each
                    // currency flies to its own spot on the balance widget.
                    var effect = new CollectEffect(IconUtils.GetIcon(Quatatia.Modules.Notifications.Icons.GetIconForCurrency(balanceAction.Currency)), screenPos, BalanceWidget.Instance.GetDropLocationForCurrency(balanceAction.Currency), balanceAction.Amount);
                    _messageBus.Publish(new EffectMessage(this, effect));
                }
            }
        }
    }
}
