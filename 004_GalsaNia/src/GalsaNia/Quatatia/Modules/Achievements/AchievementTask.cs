/*
 * Tracks one achievement across its levels. It copies each level's conditions and actions from the
 * template into dictionaries keyed by level index. It raises OnFulfilled once every condition of
 * NextAchievementLevel is fulfilled. A caller constructs it at a level and calls Activate to
 * register the conditions. Progress then moves to the next level and registers again, or
 * deactivates after the last level. Level titles are looked up once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Modules.Triggers.Actions;

namespace GalsaNia.Quatatia.Modules.Achievements
{
    public class AchievementTask
    {
        public bool Fulfilled { get; set; }

        private VOAchievement _template;

        public event AchievementProgressChange OnProgressed;
        public event AchievementFulfilled OnFulfilled;

        /// <summary>
        /// Only levels from the starting level onward get action entries, while conditions are
        /// stored for every level.
        /// </summary>
        private Dictionary<int, VOAction[]> _actions;
        private Dictionary<int, VOCondition[]> _conditionsByLevel;
        private string[] _levelTitles;

        public AchievementTask(VOAchievement achievement, int initializeAtLevel = 0)
        {
            _template = achievement;
            InitializeLevel(initializeAtLevel);
            InitializeAchievementTitles();
        }

        /// <summary>
        /// Throws KeyNotFoundException if the level has no entry.
        /// </summary>
        public bool MayFulfill(int level)
        {
            return _conditionsByLevel[level].All((c) => c.Fulfilled);
        }

        public VOAchievement Template
        {
            get { return _template; }
        }

        public Dictionary<int, VOAction[]> Actions
        {
            get { return _actions; }
            set { _actions = value; }
        }

        public Dictionary<int, VOCondition[]> ConditionsByLevel
        {
            get { return _conditionsByLevel; }
        }

        public int NextAchievementLevel { get; set; }

        /// <summary>
        /// True when a level exists after NextAchievementLevel; with 3 levels this holds for levels
        /// 0 and 1.
        /// </summary>
        public bool HasNextLevel
        {
            get { return _template.AchievementLevels.Length > (NextAchievementLevel + 1); }
        }

        public void InitializeLevel(int initializeAtLevel)
        {
            _conditionsByLevel = new Dictionary<int, VOCondition[]>();
            _actions = new Dictionary<int, VOAction[]>();

            // Levels already completed get their conditions set to their target progress and no
            // event handlers, so they raise nothing here.
            for (int i = 0; i < initializeAtLevel; i++)
            {
                _conditionsByLevel[i] = _template.AchievementLevels[i].Conditions.ToArray();
                foreach (VOCondition condition in _conditionsByLevel[i])
                {
                    condition.Progress = condition.Target;
                }
            }
            // Every remaining level gets handlers, not just the next one. A condition of a later
            // level can therefore call OnConditionFulfilled, which checks only
            // NextAchievementLevel.
            for (int i = initializeAtLevel; i < _template.AchievementLevels.Length; i++)
            {
                _conditionsByLevel[i] = _template.AchievementLevels[i].Conditions.ToArray();
                foreach (VOCondition condition in _conditionsByLevel[i])
                {
                    condition.OnProgressChanged += OnConditionProgressed;
                    condition.OnFullfilled += OnConditionFulfilled;
                }
                _actions[i] = _template.AchievementLevels[i].Actions.ToArray();
            }

            NextAchievementLevel = initializeAtLevel;
        }

        private void InitializeAchievementTitles()
        {
            _levelTitles = new string[_template.AchievementLevels.Length];
            for (int i = 0; i < _template.AchievementLevels.Length; i++)
            {
                // Prefers a per-level title key; otherwise it joins the achievement title and a
                // generic level name with "-". For example, id "x" at level 1 without its own key
                // becomes the text of achievement_x_title, "-", then the text of
                // achievement_level_name_1.
                bool existsLocaKey = Loca.Exists("achievement_" + _template.Id + "_" + i + "_title");
                if (existsLocaKey)
                {
                    _levelTitles[i] = Loca.Get("achievement_" + _template.Id + "_" + i + "_title");
                }
                else
                {
                    _levelTitles[i] = Loca.Get("achievement_" + _template.Id + "_title") + "-" + Loca.Get("achievement_level_name_" + i);
                }
            }
        }

        public string CurrentLevelTitle
        {
            get { 
                return GetTitleForAchievmentLevel(NextAchievementLevel);
            }
        }

        public string GetTitleForAchievmentLevel(int level)
        {
            return _levelTitles[level];
        }

        public void Activate()
        {
            if (_conditionsByLevel == null)
            {
                return;
            }
            // Clears Fulfilled on each activation, so moving to a new level resets the flag left
            // by the previous one.
            Fulfilled = false;
            ActivateConditions();
        }

        public void Deactivate()
        {
            if (_conditionsByLevel == null)
            {
                return;
            }
            DeactivateConditions();
        }

        public bool Progress()
        {
            // Same test as HasNextLevel: a level must exist at NextAchievementLevel + 1.
            bool hasNextLevel = Template.AchievementLevels.Length > (NextAchievementLevel + 1);
            VOAchievementLevel nextAchievementLevel = hasNextLevel ? Template.AchievementLevels[NextAchievementLevel + 1] : null;

            if (nextAchievementLevel != null)
            {
                NextAchievementLevel++;
                // Deactivating and then activating deregisters and re-registers the conditions of
                // every level, including the level just completed.
                Deactivate();
                Activate();
                return true;
            }
            Deactivate();
            return false;
        }

        void ActivateConditions()
        {
            // Registers the conditions of all levels, completed ones included. Counting 0 to
            // Count-1 relies on the keys running without gaps from 0, as InitializeLevel builds
            // them.
            for (int iLevel = 0; iLevel < _conditionsByLevel.Count; iLevel++)
            {
                foreach (var condition in _conditionsByLevel[iLevel])
                {
                    condition.Register();
                }
            }
        }

        void DeactivateConditions()
        {
            // Deregisters conditions of every level, matching ActivateConditions.
            for (int iLevel = 0; iLevel < _conditionsByLevel.Count; iLevel++)
            {
                foreach (var condition in _conditionsByLevel[iLevel])
                {
                    condition.DeRegister();
                }
            }
        }

        private void OnConditionFulfilled(ICondition condition)
        {
            // Any fulfilled condition triggers this check, but only the current level's conditions
            // decide the result.
            if (MayFulfill(NextAchievementLevel))
            {
                Fulfilled = true;
                if (OnFulfilled != null) OnFulfilled(this);
            }
        }

        private void OnConditionProgressed(ICondition condition)
        {
            if (OnProgressed != null) OnProgressed(this, condition);
        }
    }
}
