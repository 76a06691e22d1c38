/*
 * Carries an entity's ground material name and transition material name. InstanceCount is raised
 * by the constructor and lowered by the finalizer.
 */
namespace GalsaNia.Core.Game.Entities.Modules
{
    public class GroundModule : IGameEntityModule
    {
        public static int InstanceCount;

        public GroundModule()
        {
            InstanceCount++;
        }

        ~GroundModule()
        {
            InstanceCount--;
        }

        public string MaterialName { get; set; }
        public string TransitionMaterialName { get; set; }
        #region implementation of IGameEntityModule

        public GameEntity Owner { get; set; }

        #endregion
    }
}
