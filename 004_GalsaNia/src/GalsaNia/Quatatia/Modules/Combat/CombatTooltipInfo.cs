/*
 * Fills a tooltip for one user product. SetData stores the item and calls Refresh. Refresh creates
 * its list providers on first use, then gives them either the equipment's sockets, stats and
 * template equipment types, or empty arrays when the product carries no IEquipment extension. An
 * optional skill view gets the template's combat skill, or null. Refresh reads _item without a
 * null check, so a product must be set through SetData before it runs.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Skills;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;
using UnityEngine.UI;
namespace GalsaNia.Quatatia.Modules.Combat
{
	public class CombatToolTipInfo : MonoBehaviour
	{
		public ListConfig StatList;
		public ListConfig SocketList;
		public ListConfig EquipmentTypes;
		public CombatSkillViewModel SkillView;
		private ListProvider<IEquipmentSocket, EquipmentSocketViewModel> _socketProvider;
		private ListProvider<CombatStat, CombatStatViewModel> _statsProvider;
		private ListProvider<EquipmentType, EquipmentTypeViewModel> _equipmentTypesProvider;
		private IUserProduct _item;

		public void SetData(IUserProduct item)
		{
			this._item = item;
			this.Refresh();
		}

		private void Refresh()
		{
			// Providers are built on the first refresh and reused by every later SetData call, so
			// each list keeps one provider bound to this instance's update delegates.
			if (this._socketProvider == null)
			{
				this._socketProvider = new ListProvider<IEquipmentSocket, EquipmentSocketViewModel>(this.SocketList)
				{
					UpdateDelegate = this.UpdateSocket
				};
			}
			if (this._statsProvider == null)
			{
				this._statsProvider = new ListProvider<CombatStat, CombatStatViewModel>(this.StatList)
				{
					UpdateDelegate = this.UpdateStat
				};
			}
			// The equipment-type list is optional. When no EquipmentTypes config is assigned, no
			// provider is created and both branches below skip that list.
			if (this._equipmentTypesProvider == null && this.EquipmentTypes != null)
			{
				this._equipmentTypesProvider = new ListProvider<EquipmentType, EquipmentTypeViewModel>(this.EquipmentTypes)
				{
					UpdateDelegate = this.UpdateEquipmentType
				};
			}
			// Non-equipment items get empty socket, stat and equipment type lists.
			if (this._item.HasExtensionData<IEquipment>())
			{
				IEquipment equipment = this._item.GetExtensionData<IEquipment>();
				this._socketProvider.UpdateData(equipment.Sockets);
				this._statsProvider.UpdateData(equipment.Stats);
				if (this._equipmentTypesProvider != null)
				{
					// Equipment types are read from the equipment's own UserProduct template
					// through its IEquipmentTemplate extension, not from the socket or stat data.
					this._equipmentTypesProvider.UpdateData(equipment.UserProduct.ProductTemplate.GetExtensionData<IEquipmentTemplate>().EquipmentTypes);
				}
			}
			else
			{
				// Empty arrays clear rows left over from a previously shown equipment item instead
				// of keeping stale entries.
				this._socketProvider.UpdateData(new IEquipmentSocket[0]);
				this._statsProvider.UpdateData(new CombatStat[0]);
				if (this._equipmentTypesProvider != null)
				{
					this._equipmentTypesProvider.UpdateData(new EquipmentType[0]);
				}
			}
			if (this._item.ProductTemplate.HasExtensionData<ICombatSkill>())
			{
				if (this.SkillView != null)
				{
					ICombatSkill skill = this._item.ProductTemplate.GetExtensionData<ICombatSkill>();
					this.SkillView.SetData(skill, 0);
				}
			}
			else if (this.SkillView != null)
			{
				// Passing null clears the skill view so an earlier item's skill does not stay
				// visible.
				this.SkillView.SetData(null, 0);
			}

		}

		private void UpdateStat(CombatStatViewModel comp, CombatStat data)
		{
			comp.SetData(data);
		}

		private void UpdateSocket(EquipmentSocketViewModel comp, IEquipmentSocket data)
		{
			comp.SetData(data, false);
		}

		private void UpdateEquipmentType(EquipmentTypeViewModel comp, EquipmentType data)
		{
			comp.SetData(data);
		}
	}
}
