/*
 * Builds one AchievementTask per achievement template from the user's saved progress and reacts
 * when a task reports completion. GetRequest's callback must deliver the templates before
 * InitializeSelf, which pairs each template with the user's progress entry by id. Templates with
 * no progress start at level 0, partly done ones resume at the next level, and fully done ones are
 * kept, marked fulfilled and not activated. On completion it runs AchievementFinishedCommand for
 * that level, then advances the task. DeInitializeSelf unsubscribes, deactivates and clears every
 * task.
 */
using System.Linq;
using System.Collections.Generic;
using GalsaNia.Quatatia.User.DataTransfer;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Modules.Achievements.DataTransfer;
using GalsaNia.Quatatia.Modules.Achievements.Commands;

namespace GalsaNia.Quatatia.Modules.Achievements
{
    public class AchievementManager : InitializableService, IAchievementManager, ITemplateRequester
    {
        private List<VOUserAchievementProgress> _userAchievementProgress;
        private List<VOAchievement> _achievementTemplates;

        private IUserManager _userManager;
        private List<AchievementTask> _activeAchievements;
        private ISoundManager _soundManager;

        public AchievementManager(IMessageBus bus, IUserManager userManager, ISoundManager soundManager)
            : base(bus)
        {
            _userManager = userManager;
            _activeAchievements = new List<AchievementTask>();
            _soundManager = soundManager;
        }

        public override int PriorityNum
        {
            get { return 8; }
        }

        protected override void InitializeSelf()
        {
            // The user object must be a GetUserResponse. A null progress list becomes empty, so
            // every template then starts at level 0.
            _userAchievementProgress = (_userManager.User as GetUserResponse).AchievementProgress ?? new List<VOUserAchievementProgress>() { };
            InitAchievementTasks();

            IsInitializedSelf = true;
        }

        private void InitAchievementTasks()
        {
            foreach (VOAchievement template in _achievementTemplates)
            {
                var achievmentProgress = _userAchievementProgress.FirstOrDefault((each) => each.Id.Value == template.Id.Value);

                // user no reached any step of this achievement yet
                if (achievmentProgress == null)
                {
                    AchievementTask newAchievementTask = new AchievementTask(template);
                    newAchievementTask.OnFulfilled += OnAchievementFulfilled;
                    _activeAchievements.Add(newAchievementTask);
                    newAchievementTask.Activate();
                }
                // user reached all achievement levels already
                // or user has partial progress of this achievement but an active step left
                else if (achievmentProgress != null)
                {
                    // The saved Level is treated as the last completed index. With 3 levels and a
                    // saved Level of 1, index 2 exists and the task resumes at level 2; with a
                    // saved Level of 2 there is no index 3, so the task is marked fulfilled.
                    bool hasNextLevel = template.AchievementLevels.Length > (achievmentProgress.Level + 1);
                    VOAchievementLevel nextAchievementLevel = hasNextLevel ? template.AchievementLevels[achievmentProgress.Level + 1] : null;

                    // user has active step left
                    AchievementTask newAchievementTask;
                    if (nextAchievementLevel != null)
                    {
                        newAchievementTask = new AchievementTask(template, achievmentProgress.Level + 1);
                        newAchievementTask.OnFulfilled += OnAchievementFulfilled;
                        newAchievementTask.Activate();
                    }
                    // all steps of same achievement is finished completely
                    else
                    {
                        newAchievementTask = new AchievementTask(template, achievmentProgress.Level);
                        // Fully completed tasks are listed for display but never activated or
                        // subscribed, so their conditions stay unregistered.
                        newAchievementTask.Fulfilled = true;
                    }
                    _activeAchievements.Add(newAchievementTask);
                }
            }
        }

        private void OnAchievementFulfilled(AchievementTask achievement)
        {
            // The command runs before Progress, so it reads the actions, conditions and title of
            // the level just completed.
            var command = new AchievementFinishedCommand(achievement, _soundManager);
            command.Execute();

            // The handler is removed before Progress and added back only when another level was
            // activated. A finished task therefore reports nothing further, and the handler is
            // never attached twice.
            achievement.OnFulfilled -= OnAchievementFulfilled;
            bool success = achievement.Progress();

            if (success)
            {
                achievement.OnFulfilled += OnAchievementFulfilled;
            }
        }

        protected override void DeInitializeSelf()
        {
            foreach (var achievement in _activeAchievements)
            {
                achievement.OnFulfilled -= OnAchievementFulfilled;
                achievement.Deactivate();
            }
            _activeAchievements.Clear();
        }

        public ITemplateRequest GetRequest()
        {
            return new TemplateRequest<GetAchievementsResponse>(OnGetAchievementsResult, "achievements", "getAchievements", DBCache.Table.Achievements);
        }

        private void OnGetAchievementsResult(GetAchievementsResponse result, bool cached)
        {
            _achievementTemplates = result.Achievements;
        }

        #region API

        public List<IUserAchievementProgress> GetFinishedAchievements()
        {
            // Returns every saved progress entry, including achievements that are only partly
            // completed.
            return _userAchievementProgress.Cast<IUserAchievementProgress>().ToList();
        }

        public List<AchievementTask> GetActiveAchievements(AchievementCategory category)
        {
            // Filters tasks by their template's category; tasks marked fulfilled are included.
            return _activeAchievements.Where((each) => each.Template.Category == category).ToList();
        }

        private IAchievement GetAchievement(string id)
        {
            // First throws InvalidOperationException when no entry matches the id.
            return _achievementTemplates.First((a) => a.Id == id);
        }

        private IUserAchievementProgress GetUserAchievementProgress(string id)
        {
            return _userAchievementProgress.First((a) => a.Id == id);
        }
        #endregion
    }
}
