/*
 * Waits in a coroutine until every given service reports Ensured, then raises OnAllInitialized
 * with the caller's tag. Each LoadServices call starts its own polling routine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Test.Helper
{
    public class ServiceInitializer : MonoBehaviour
    {
        protected const string STANDARD_SERVICE_LOAD = "standard";

        public System.Action<string> OnAllInitialized;

        public void LoadServices(string loadingTag, params IEnsuredService[] services)
        {
            StartCoroutine(LoadingRoutine(loadingTag, services));
        }

        private IEnumerator LoadingRoutine(string loadingTag, IEnsuredService[] services)
        {
            bool allInitilized = true;

            // Checks once per frame. An empty service list passes on the first check but still
            // waits one frame before reporting.
            do
            {
                allInitilized = true;

                foreach (var service in services)
                {
                    // With &=, one service that is not yet ensured keeps the loop going.
                    allInitilized &= service.Ensured;
                }

                yield return null;
            }
            while(allInitilized == false );

            if (OnAllInitialized != null)
            {
                OnAllInitialized(loadingTag);
            }

            yield return null;
        }
    }
}
