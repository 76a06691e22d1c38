/*
 * Account roles, including several ban reasons, numbered implicitly 0 to 9 in declaration order.
 */
namespace GalsaNia.Quatatia.User
{
    public enum UserRole
    {
        User,
        Tester,
        Admin,
        Deleted,
		Editor,
		Banned_Role,
        Banned_By_Multi,
        Banned_By_Cheat,
        Banned_By_Insult,
        Banned_By_Payment
    }
}
