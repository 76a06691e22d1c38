/*
 * Carries out a completed achievement level. It runs the level's actions with the template passed
 * as a global parameter and cleans up the level's conditions, collecting both sides' parameters
 * for transfer. It then shows the unlocked popup and plays a sound. It reads NextAchievementLevel
 * while executing and when adding transfer data, so it must run before the task advances, as
 * AchievementManager does.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Achievements.Notifications;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Modules.Commands;

namespace GalsaNia.Quatatia.Modules.Achievements.Commands
{
    public class AchievementFinishedCommand : AbstractCommand
    {
        public override string CommandName
        {
            get { return "finishUserAchievement"; }
        }

        private AchievementTask _achievementTask;
        private List<Dictionary<string, object>> _actionParams;
        private List<Dictionary<string, object>> _conditionParams;
        private ISoundManager _soundManager;

        public AchievementFinishedCommand(AchievementTask task, ISoundManager soundManager)
        {
            _achievementTask = task;
            _actionParams = new List<Dictionary<string, object>>();
            _conditionParams = new List<Dictionary<string, object>>();
            _soundManager = soundManager;
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // The parameter lists are added as references; they stay empty until ExecuteCommand
            // fills them.
            data.Add("achievement_id", _achievementTask.Template.Id);
            data.Add("action_params", _actionParams);
            data.Add("condition_params", _conditionParams);
            data.Add("level", _achievementTask.NextAchievementLevel);
        }

        protected override void ExecuteCommand()
        {
            var globalActionParams = new Dictionary<GlobalActionParam, object>()
            {
                {GlobalActionParam.Achievement, _achievementTask.Template}
            };
            // Throws KeyNotFoundException if the level has no action entry, which is the case for
            // levels below the task's starting level.
            foreach (var action in _achievementTask.Actions[_achievementTask.NextAchievementLevel])
            {
                action.Execute(globalActionParams);
                // Parameters are read after Execute, so they include any state the action set.
                _actionParams.Add(action.GetParams());
            }
            foreach (var condition in _achievementTask.ConditionsByLevel[_achievementTask.NextAchievementLevel])
            {
                // CleanUp runs before GetParams, so the collected parameters reflect the
                // cleaned-up condition.
                condition.CleanUp();
                _conditionParams.Add(condition.GetParams());
            }

            // The icon key is built from the level index, so level 2 uses "achievement_level_2".
            _messageBus.Publish(new ShowPopupMessage(this, 
                typeof(AchievementUnlockedNotification), new NotificationButton[] { },
                new AchievementUnlockedNotificationData
                {
                    Title = _achievementTask.CurrentLevelTitle,
                    TrophyIcon = Helper.IconUtils.GetIcon("achievement_level_" + _achievementTask.NextAchievementLevel)
                }));

            _soundManager.PlaySound("achievement_unlocked");

            
        }
    }
}
