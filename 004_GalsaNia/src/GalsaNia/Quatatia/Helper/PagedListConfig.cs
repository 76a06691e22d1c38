namespace GalsaNia.Quatatia.Helper
{
    /// <summary>
    /// A list that shows its data one page at a time, ItemsPerPage items a page.
    /// </summary>
    public class PagedListConfig : ListConfig
    {
        public int ItemsPerPage = 10;
    }
}
