/*
 * Payment request that buys a park extension. ExecuteCommand records the extension as unlocked,
 * blocks equipment and attacks on the player, unequips the current slot, plays a special animation
 * and starts UnlockEffect as a coroutine. The coroutine runs a screen flash and publishes
 * ParkExtendedMessage while the screen is white. It then lifts the blocks and grants experience.
 * AddTransferData sends the extension id with the base request data.
 */
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Core.Util;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park.Messages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Extension.Commands
{
    public class BuyExtensionRequest : BasePaymentRequest<BuyExtensionRequest>
    {
        private IParkExtension _extension;

        private IEquipmentManager _equipmentManager;

        public BuyExtensionRequest(IParkExtension extension) : base(extension.Price, 1)
        {
            this._extension = extension;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();

            _equipmentManager = ServiceLocator.Instance.GetService<IEquipmentManager>();
            _equipmentManager.PreventEquipment = true;
            // The unlock is recorded in local park data at once; the visible extension follows
            // about five seconds later through ParkExtendedMessage.
            _instanceManager.Main.ParkManager.ParkData.UnlockedExtensions.Add(_extension.id);
            PlayerModule.Instance.SetMayBeAttacked(false, MayNotBeAttackedReason.BuyExtension);

            if (_equipmentManager.EquippedSlot != null)
            {
                _equipmentManager.RequestUnequipSlot(_equipmentManager.EquippedSlot);
            }

            PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation("default_useSunstone", null, false);
            ServiceLocator.Instance.GetService<ICoroutineStarter>().StartCoroutine(UnlockEffect());
        }

        private IEnumerator UnlockEffect()
        {
            // Five seconds pass between the purchase and the flash while equipment and attacks
            // stay blocked.
            yield return new WaitForSeconds(5);

            var fx = new ParticleVisualEffect(Vector3.zero, Vector3.one, "SunStoneBurstUI", ScreenFader.Instance.transform);
            _messageBus.Publish(new EffectMessage(this, fx));

            // The fader's material and sprite are swapped for the burst effect and set back to
            // null once the fade is clear.
            ScreenFader.Instance.FadeImg.material = Resources.Load<Material>("Prefabs/Effects/Materials/SunStoneExplosionUIImage");
            ScreenFader.Instance.FadeImg.sprite = Resources.Load<Sprite>("Prefabs/Effects/Textures/circle");

            yield return ScreenFader.Instance.FadeToColorRoutine(Color.white);

            // Published while the screen is fully white, so the park change happens behind the
            // flash.
            _messageBus.Publish(new ParkExtendedMessage(this, _instanceManager.Main.ParkManager.ParkData, _extension.id));

            yield return ScreenFader.Instance.FadeToClearRoutine();

            ScreenFader.Instance.FadeImg.material = null;
            ScreenFader.Instance.FadeImg.sprite = null;

            // Lifts the equipment and attack blocks set in ExecuteCommand and returns the player
            // to the idle motion.
            ServiceLocator.Instance.GetService<IEquipmentManager>().PreventEquipment = false;
            PlayerModule.Instance.Owner.GetModule<AgentModule>().Controller.PlaySpecialAnimation("motion_idle", null, false);
            PlayerModule.Instance.SetMayBeAttacked(true, MayNotBeAttackedReason.BuyExtension);

            // Both factors are cast to int before multiplying: a price of 3 and a sunstone_xp
            // constant of 2.5 give 3 × 2 = 6 XP, granted at the extension's cell.
            int sunstoneXP = (int)_extension.Price.Amount * (int)ServiceLocator.Instance.GetService<IGameConstants>().GetNumber("sunstone_xp");
            ServiceLocator.Instance.GetService<IUserLevelProvider>().GrantXp(sunstoneXP, CellExtensions.ToWorldPos(Core.Game.Cell.GetCell(_extension.CellX, _extension.CellY, _extension.CellZ)));
        }

        override protected void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            // Dictionary.Add throws if the base data already holds extension_id.
            data.Add("extension_id", _extension.id);
        }

        public override string CommandName
        {
            get
            {
                return "buyExtension";
            }
        }
    }
}
