/*
 * Validation whose StartValidation returns an IEnumerator for a caller to step through, plus a
 * DrawStatus call.
 */
using System.Collections;

namespace GalsaNia.Quatatia.Modules.Validation
{
    public interface IValidation
    {
        IEnumerator StartValidation();
        void DrawStatus();
    }
}
