namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Brings the registered services up after login.
    /// </summary>
    public interface IInitializer
    {
        void RegisterInitializable(IInitializable initializable);

        void InitializeAll();
    }
}
