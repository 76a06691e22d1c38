/*
 * Immutable pairing of a content item with the cuboid it is to occupy, produced by the content
 * solvers.
 */
namespace GalsaNia.LevelGenerator.Solver
{
    public class ContentSolution
    {
        public ILevelContent Content { get; private set; }
        public Cuboid Target { get; private set; }

        public ContentSolution(ILevelContent content, Cuboid target)
        {
            Content = content;
            Target = target;
        }
    }
}
