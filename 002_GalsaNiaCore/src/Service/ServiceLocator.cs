namespace GalsaNia.Core.Service
{
    /// <summary>
    /// Global access to the game's service locator. Bootstrap sets Instance once it has built the
    /// services; it is null before that (for example in edit mode).
    /// </summary>
    public static class ServiceLocator
    {
        public static IServiceLocator Instance { get; set; }
    }
}
