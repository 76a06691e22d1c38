/*
 * Sets up the player's combat avatar from the current user's equipment and drives its idle
 * animator flags. OnStart reads the user's equipment slots and, for right hand, left hand and
 * head, takes the first slot whose item is present and has durability above zero. The right-hand
 * item's carry type becomes the remembered default state, with "melee1H" as the fallback. Reset
 * and SetAnimatorDefaultState both read that remembered state, so OnStart has to run before either
 * of them.
 */
using System;
using System.Linq;
using GalsaNia.Animations;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Villagers.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Scripts
{
    public class PlayerCombatController : NPCController
    {
        /// <summary>
        /// Animator state to return to on Reset; also decides which weapon flag
        /// SetAnimatorDefaultState may raise.
        /// </summary>
        private string _defaultStateName;

        protected override void OnStart()
        {
            _defaultStateName = "melee1H";

            // Broken items (durability 0 or less) are skipped by every filter below, so they are
            // neither shown nor used to pick the carry type.
            IEquippableCombatantData combatData = ServiceLocator.Instance.GetService<IUserManager>().User.CombatData;

			// right hand weapon
            var rightHandItem = combatData.EquipmentSlots.FirstOrDefault(e => e.Item != null && e.Item.GetExtensionData<IEquipment>().Durability > 0 && e.Item.ProductTemplate.Categories.Contains(ProductCategory.rightHand)) ;
			if (rightHandItem != null)
			{
				// For example, a right-hand item with CarryType "magicWand" makes Reset enter
				// "magicWand" instead of "melee1H".
				_defaultStateName = rightHandItem.Item.ProductTemplate.GetExtensionData<IEquipmentTemplate>().CarryType;
			}

			AAC.SetVisualState("defaultOneHanded", null, false);

            var leftHandItem = combatData.EquipmentSlots.FirstOrDefault(e => e.Item != null && e.Item.GetExtensionData<IEquipment>().Durability > 0 && e.Item.ProductTemplate.Categories.Contains(ProductCategory.leftHand));
            if (leftHandItem != null)
            {
                // The left-hand item is attached only as a model on the "att_L_hand" socket; it
                // plays no part in the animation state.
                Entity.GetModule<AttachmentModule>().Attach(leftHandItem.Item.ProductId, "att_L_hand");
            }

            // helmet
			var headItem = combatData.EquipmentSlots.FirstOrDefault(e => e.Item != null && e.Item.GetExtensionData<IEquipment>().Durability > 0 && e.Item.ProductTemplate.Categories.Contains(ProductCategory.head));
			if (headItem != null)
			{
                // hide hair
			    GameObject hair = FindGameObjectInChildren(gameObject, "hair_GEO");
			    if (hair != null)
			    {
			        hair.SetActive(false);
			        Gender gender = ServiceLocator.Instance.GetService<IInstanceManager>().Main.ParkManager.ParkData.Player.Gender;
                    // The attached id is the product id plus "_" plus the player's gender, so each
                    // helmet needs one variant per gender.
                    Entity.GetModule<AttachmentModule>().Attach(headItem.Item.ProductId + "_" + gender, "head_JNT");
			    }
			}
        }

        /// <summary>
        /// Depth-first, pre-order search by exact name: checks o itself first, then each child
        /// subtree in order, and returns the first match or null.
        /// </summary>
        private GameObject FindGameObjectInChildren(GameObject o, string id)
        {
            if (o.name == id)
            {
                return o;
            }

            foreach (Transform child in o.transform)
            {
                GameObject found = FindGameObjectInChildren(child.gameObject, id);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public override void Reset()
        {
            // Does nothing until _animator has been assigned, so Reset is safe to call before the
            // animator exists.
            if (_animator != null)
            {
                AAC.SetVisualState(_defaultStateName, null, false);
            }
        }

        protected override void SetAnimatorDefaultState(bool isDefault)
        {
            // Weapon flags are raised only while the controller is in "defaultOneHanded".
            bool isDefaultState = "defaultOneHanded" == AAC.CurrentStateName;

            _animator.SetBool("default", false);
            // Example: with the default "magicWand" in "defaultOneHanded", melee1H is false and
            // magicWand is true. With any other carry type, both flags stay false.
            _animator.SetBool("melee1H", "melee1H" == _defaultStateName && isDefaultState);
            _animator.SetBool("magicWand", "magicWand" == _defaultStateName && isDefaultState);
        }
    }
}
