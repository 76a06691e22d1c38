/*
 * Two account types; Default is 0 and Portal is 1.
 */
namespace GalsaNia.Quatatia.Modules.Settings
{
    public enum AccountType
    {
        Default,
        Portal
    }
}
