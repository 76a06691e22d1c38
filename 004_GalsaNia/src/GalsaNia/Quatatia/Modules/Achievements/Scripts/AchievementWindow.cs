/*
 * Window that lists the achievement tasks of one category at a time in a swipe list. OnAwake
 * creates the content provider once, with callbacks that bind each list item to a task or clear
 * it. registerServices fetches the achievement manager, and Init shows the Products category and
 * sets the title. The three Show methods switch category by loading the manager's tasks for it
 * into the provider and handing the provider back to the swipe list.
 */
using GalsaNia.Quatatia.Modules.Achievements.ViewModels;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Achievements.Scripts
{
    public class AchievementWindow : BaseWindow
    {
        public Text Title;
        public SwipeListConfig SwipeListConfig;

        SwipeListContentProvider<UserAchievementViewModel, AchievementTask> _pageContentProvider;
        private IAchievementManager _achievementManager;
        private AchievementCategory _selectedCategory;

        public override void OnAwake()
        {
            base.OnAwake();
            
            // The guard keeps the provider and its delegates from being created again if OnAwake
            // runs more than once.
            if (_pageContentProvider == null)
            {
                _pageContentProvider = new SwipeListContentProvider<UserAchievementViewModel, AchievementTask>(SwipeListConfig);
                _pageContentProvider.UpdateDelegate = UpdateItem;
                _pageContentProvider.ResetDelegate = ResetItem;
            }
        }

        protected override void Init()
        {
            base.Init();
            _selectedCategory = AchievementCategory.Products;
            // Needs registerServices to have run before Init, since that is where
            // _achievementManager is set.
            _pageContentProvider.UpdateData(_achievementManager.GetActiveAchievements(_selectedCategory));
            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
            Title.text = Loca.Get("achievement_window_title");
        }

        protected override void registerServices()
        {
            base.registerServices();
            _achievementManager = _serviceLocator.GetService<IAchievementManager>();
        }

        void ResetItem(UserAchievementViewModel comp, int index)
        {
            // Clears the task when an item is reset, so a reused view doesn't keep showing the
            // previous achievement.
            comp.Achievement = null;
        }

        void UpdateItem(UserAchievementViewModel comp, AchievementTask data, int index)
        {
            comp.Achievement = data;
        }

        public void ShowProductAchievements()
        {
            OnCategoryChanged(AchievementCategory.Products);
        }

        public void ShowQuestAchievements()
        {
            OnCategoryChanged(AchievementCategory.Quest);
        }

        public void ShowMiscAchievements()
        {
            OnCategoryChanged(AchievementCategory.Misc);
        }

        private void OnCategoryChanged(AchievementCategory category)
        {
            _selectedCategory = category;
            _pageContentProvider.UpdateData(_achievementManager.GetActiveAchievements(_selectedCategory));
            // The provider is passed to the swipe list again after each data change, the same
            // order Init uses.
            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
        }
    }
}
