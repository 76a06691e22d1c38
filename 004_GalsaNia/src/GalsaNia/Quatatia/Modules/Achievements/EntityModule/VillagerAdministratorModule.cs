/*
 * Gives villagers with the Administrator profession a context menu button that opens the
 * achievement window as an overlay. The button is offered only once the advisor module reports
 * itself unlocked. Because GetContextMenuButtons is an iterator, the unlock check runs each time
 * the menu asks for buttons, not when the module is built.
 */
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Advisor;
using GalsaNia.Quatatia.Modules.Triggers;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Modules.Villagers;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Achievements.Scripts;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Achievements.EntityModule
{
    public class VillagerAdministratorModule : VillagerProfessionModule
    {

        private IMessageBus _bus;
        private IServiceLocator _serviceLocator;

        public VillagerAdministratorModule(VillagerDataProvider dataProvider, IMessageBus bus) : base(dataProvider, VillagerProfession.Administrator)
        {
            // Sets the base class field again, with the same provider already passed to the base
            // constructor.
            _dataProvider = dataProvider;
            _bus = bus;
            _serviceLocator = ServiceLocator.Instance;
        }

        protected override IEnumerable<ContextMenuButtonConfig> GetContextMenuButtons()
        {
            // While locked, the iterator yields nothing and this module adds no button.
            if (AdvisorModule.Instance.Data.Unlocked)
            {
                // CloseOnClick is false, so the menu stays open after the window is requested.
                ContextMenuButtonConfig config = new ContextMenuButtonConfig
                {
                    Icon = "icon_achievements",
                    ToolTip = Loca.Get ("tooltip_open_achievments"),
                    CloseOnClick = false,
                    ClickDelegate = OnAdministratorClicked,
                    Priority = -3
                };
                yield return config;
            }
        }

        private void OnAdministratorClicked(ContextMenuButton button)
        {
            // Asks for the window through a Navigate message on the bus instead of opening it
            // directly.
            _serviceLocator.GetService<IMessageBus>().Publish(new Navigate(this, typeof(AchievementWindow), NavigateAction.Show, WindowMode.ShowOverlay));
        }
    }
}
