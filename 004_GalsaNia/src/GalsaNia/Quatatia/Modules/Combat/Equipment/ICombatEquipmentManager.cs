namespace GalsaNia.Quatatia.Modules.Combat.Equipment
{
    /// <summary>
    /// Contract under which the combat equipment manager is registered. It reads the combat
    /// equipment data of products while they load; no caller asks it anything.
    /// </summary>
    public interface ICombatEquipmentManager
    {
    }
}
