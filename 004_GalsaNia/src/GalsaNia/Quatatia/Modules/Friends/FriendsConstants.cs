/*
 * Holds two integer constants: JOBS_PER_STAR is 10 and MAX_ZOO_SIZE is 7.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    public static class FriendsConstants
    {
        public const int JOBS_PER_STAR = 10;
        public const int MAX_ZOO_SIZE = 7;
    }
}
