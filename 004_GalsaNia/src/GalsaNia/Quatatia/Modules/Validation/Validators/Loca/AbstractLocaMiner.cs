/*
 * Base for sources of localization keys. Subclasses append keys to a shared list in MineLocas. A
 * miner counts as initialized once its EnsuredService for the given service type reports Ensured.
 */
using GalsaNia.Quatatia.Helper;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Validation.Validators.Loca
{
    public abstract class AbstractLocaMiner<Serviceclass> : ILocaMiner where Serviceclass : class
    {
        protected EnsuredService<Serviceclass> _service = new EnsuredService<Serviceclass>();

        public abstract void MineLocas(List<string> localist);

        public bool IsInitialized()
        {
            return _service.Ensured;
        }
    }
}
