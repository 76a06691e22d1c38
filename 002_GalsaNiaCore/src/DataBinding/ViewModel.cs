/*
 * Abstract base with no members of its own, for view models implementing IViewModel.
 */
namespace GalsaNia.Core.DataBinding
{
    public abstract class ViewModel : IViewModel
    {
        protected ViewModel()
        {
        }
    }
}
