/*
 * Internal miner that reports whether it is initialized and takes a list of strings in MineLocas.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Validation.Validators.Loca
{
    internal interface ILocaMiner
    {
        bool IsInitialized();

        void MineLocas(List<string> localist);
    }
}
