/*
 * Lockable object with an unlock price and a PlayEffect call.
 */
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Unlock
{
    public interface IUnlockable
    {
        bool Locked { get; set; }
        IBasePrice UnlockPrice { get; }

        void PlayEffect();
    }
}
