namespace GalsaNia.Core.Application
{
    /// <summary>
    /// A service the initializer brings up after login and resets on deinitialization. Lower
    /// PriorityNum comes up first. Initialize may finish later; IsInitialized tells when it has.
    /// </summary>
    public interface IInitializable
    {
        int PriorityNum { get; }

        bool IsInitialized { get; }

        void Initialize();

        void DeInitialize();
    }
}
