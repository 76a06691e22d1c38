/*
 * Rating contract; Rate uses a rating of 0 when it is called without an argument.
 */
namespace GalsaNia.Quatatia.Modules.Rating
{
    public interface IRatingManager
    {
        void Rate(int rating = 0);
        void DontShowAgain();
        void Show();
    }
}
