namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Drives the added updatables; Bootstrap calls Update once a frame.
    /// </summary>
    public interface IUpdater
    {
        void AddUpdatable(IUpdatable updatable);

        void Update(float deltaTime);
    }
}
