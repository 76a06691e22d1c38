// Stands in for Cinema Director: RevertInfo, the state a revertable item caches; the game only names the type.
namespace CinemaDirector
{
    public class RevertInfo
    {
    }
}
