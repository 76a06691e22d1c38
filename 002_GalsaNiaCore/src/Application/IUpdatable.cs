namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Something driven each frame by the updater. SetUpdater is where it adds itself;
    /// TimedUpdate gets the frame's seconds and returns false to be dropped.
    /// </summary>
    public interface IUpdatable
    {
        void SetUpdater(IUpdater updater);

        bool TimedUpdate(float dtime);
    }
}
