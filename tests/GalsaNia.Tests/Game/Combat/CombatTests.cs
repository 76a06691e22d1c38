using System;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.Messages;
using GalsaNia.Quatatia.Modules.Combat.Notifications;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Enemies;
using GalsaNia.Quatatia.Modules.Enemies.Park;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Pins;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Payment;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.News;
using GalsaNia.Tests.Game.World;
using Xunit;

namespace GalsaNia.Tests.Game.Combat
{
    /// <summary>
    /// A boar in the player's park, met and fought in the combat arena. The fighters' moves (run,
    /// strike, jump back) play on their animated prefabs as the job of the chosen skill, whose hit
    /// applies the skill's effect; the fight's end is what the closing sequence settles.
    /// </summary>
    [Collection("UnityHost")]
    public class CombatTests : GameRun
    {
        [Fact]
        public void A_met_enemy_is_fought_in_the_arena_and_a_won_fight_pays_its_victory()
        {
            Start();
            var combat = ServiceLocator.Instance.GetService<ICombatManager>();

            // The player walks by taps to the park's dark eastern edge, where the boar, which shuns the light, comes to
            // him; the encounter popup's fight button starts the fight.
            var dude = Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>();
            Ground.Tap(new Vector3(30.5f, 0f, -20.5f));
            Assert.True(RunUntil(() => dude.ActualNavigationNode.X == 30 && !dude.Moving, 600, 0.05f));
            Ground.Tap(new Vector3(36.5f, 0f, -20.5f));
            Assert.True(RunUntil(() =>
            {
                // The start's news, advert and plain news, when they show on the way, are closed by their buttons (an open popup keeps enemies off).
                Popups.CloseNews();
                return Of<ShowPopupMessage>().Any(p => p.PopupType == typeof(CombatEncounterNotification));
            }, 1200, 0.05f));
            Assert.True(RunUntil(() => Popups.Shown is CombatEncounterNotification));
            Popups.Click("Fight");
            Assert.True(RunUntil(() => Of<ToggleSkillSelectionUIMessage>().Any(m => m.Visible), 300, 0.1f));
            uint gold = ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default);

            // The player's turn: the skill chosen from the shown skill buttons and the target from its pin go to the
            // fighter's job, whose strike hits the boar.
            var player = Of<ToggleSkillSelectionUIMessage>().First(m => m.Visible).Combatant;
            var enemy = combat.GetCurrentCombatEntities().Select(e => e.GetModule<ICombatant>()).Single(c => c.Data.Faction == CombatFaction.Enemy);
            Assert.Equal(10, enemy.Data.CurrentHealth);
            Assert.True(RunUntil(() => GameObject.Find("CombatCharacterSelectionEffect") != null)); // the fighter whose turn it is
            var skills = Object.FindObjectOfType<ChooseSkillUI>().GetComponentsInChildren<SkillSelectionViewModel>();
            skills.First(s => s.Skill == player.GetSkills().First()).GetComponent<Button>().onClick.Invoke();
            Func<Pin> targetPin = () => Object.FindObjectsOfType<Pin>().FirstOrDefault(p => p.PinType == "choose_skill_target"
                && p.Config.PinProvider == enemy.Owner.GetModule<PinModule>() && p.gameObject.activeInHierarchy);
            Assert.True(RunUntil(() => targetPin() != null, 60, 0.1f));
            targetPin().GetComponent<Button>().onClick.Invoke();
            Assert.True(RunUntil(() => enemy.Data.CurrentHealth == 0, 600, 0.05f));

            // The closing sequence settles the won fight.
            Assert.True(RunUntil(() => Of<CombatFinishedMessage>().Any(m => m.Victory), 600, 0.05f));

            Assert.Equal(gold + 15, ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.GetBalance(Currency.Default));
            Assert.Equal("stone", ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.ProductsInPark.Single().ProductId);
            Assert.Empty(ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.ENEMIES));
            Assert.Equal(1, ServiceLocator.Instance.GetService<IStatistics>().GetStatValue("combats_won"));
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "combatFinished")));
            var finished = _host.Server.ExecutedCommands.Single(c => (string)c["command_name"] == "combatFinished");
            Assert.Equal("5a0000000000000000000a01", (string)finished["enemy_instance_id"]);
            Assert.Equal(80, (int)finished["left_health"]); // the player's 50 and the advisor's 30
        }

        private EnemyDataProvider Start()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")
                && Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>() != null && Object.FindObjectOfType<GalsaNia.Quatatia.Dude.Dude>().Initialized));
            _published.Clear();
            return ServiceLocator.Instance.GetService<IInstanceManager>().Main.EntityManager.GetEntitiesOfType(GameEntityTypeStone.ENEMIES).Single().GetModule<EnemyDataProvider>();
        }
    }
}
