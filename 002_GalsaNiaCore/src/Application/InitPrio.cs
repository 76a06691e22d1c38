namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Named PriorityNum values of initializable services.
    /// </summary>
    public enum InitPrio
    {
        /// <summary>
        /// After the user manager (1), whose user data fills the statistics.
        /// </summary>
        STATISTICS = 2
    }
}
