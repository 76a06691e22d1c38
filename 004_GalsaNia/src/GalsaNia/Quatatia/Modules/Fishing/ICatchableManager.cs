namespace GalsaNia.Quatatia.Modules.Fishing
{
    /// <summary>
    /// Contract under which the catchable manager is registered. It reads the catchable info of
    /// product templates while they load; no caller asks it anything.
    /// </summary>
    public interface ICatchableManager
    {
    }
}
