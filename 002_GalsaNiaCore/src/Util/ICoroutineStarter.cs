using System.Collections;

namespace GalsaNia.Core.Util
{
    /// <summary>
    /// Runs coroutines for objects that are not MonoBehaviours themselves; Bootstrap provides it.
    /// </summary>
    public interface ICoroutineStarter
    {
        void StartCoroutine(IEnumerator coroutine);

        void StopCoroutine(IEnumerator coroutine);
    }
}
