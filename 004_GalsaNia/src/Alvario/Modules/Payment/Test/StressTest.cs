/*
 * Reloads the active scene by its build index ten seconds after each enable, so the whole scene,
 * this component included, restarts in an endless loop.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.Modules.Core;

namespace Alvario.Modules.Payment.Test
{
    public class StressTest : Example
    {
        //Only for debug, source of a stress test

        private void OnEnable()
        {
            Debug.Log("Restarting Scene in 10 secounds");
            Invoke("RestartScene", 10);
        }

        private void RestartScene()
        {

            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }

    }
}
