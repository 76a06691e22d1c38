/*
 * Shows an equipment type's icon and localized name, and hides itself when no type is set.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
    public class EquipmentTypeViewModel : ViewModelBehavior
    {
        public UnityEngine.UI.Image Icon;

        public UnityEngine.UI.Text Name;

        private EquipmentType? _type;

        public void SetData(EquipmentType? type)
        {
            _type = type;
            Refresh();
        }

        private void Refresh()
        {
            if (!_type.HasValue)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            if (Icon != null)
            {
                // Keys are built from the lowercased enum name. Example: a member named X gives
                // "icon_equipment_type_x" for the icon and "equipment_type_x" for the name.
                Icon.sprite = IconUtils.GetIcon("icon_equipment_type_" + _type.ToString().ToLower());
            }
            if (Name != null)
            {
                Name.text = Loca.Get("equipment_type_" + _type.ToString().ToLower());
            }
        }
    }
}
