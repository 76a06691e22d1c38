/*
 * Sub-validator with the same DrawStatus and IEnumerator-based StartValidation as IValidation.
 */
using System.Collections;

namespace GalsaNia.Quatatia.Modules.Validation.Validators
{
    public interface IIconSubValidator
    {
        void DrawStatus();
        IEnumerator StartValidation();
    }
}
