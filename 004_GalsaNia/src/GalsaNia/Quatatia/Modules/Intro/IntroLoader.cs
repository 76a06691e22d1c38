/*
 * Loads the intro scene on top of the current one when a StartIntroMessage arrives and removes it
 * on IntroFinishedMessage. LoadLevel waits for the additive load to complete before making that
 * scene active and hiding HideObjects; finishing unloads the scene by name and shows those objects
 * again.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Intro;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace GalsaNia.Quatatia.Modules.Intro
{
	public class IntroLoader : MonoBehaviour
	{
		public string IntroSceneName;
		public GameObject[] HideObjects;

		private IMessageBus _bus;
		private Camera _mainCamera;
		private Camera _introCamera;

		private void Awake()
		{
			_bus = ServiceLocator.Instance.GetService<IMessageBus>();
			_bus.Subscribe<StartIntroMessage>(OnStartIntro);
			_bus.Subscribe<IntroFinishedMessage>(OnIntroFinished);
			_mainCamera = Camera.main;
		}

		private void OnStartIntro(StartIntroMessage msg)
		{
			StartCoroutine(LoadLevel(IntroSceneName));
		}

		private void OnIntroFinished(IntroFinishedMessage msg)
		{
			SceneManager.UnloadScene(IntroSceneName);
			foreach (var go in HideObjects)
				go.SetActive(true);
		}

		IEnumerator LoadLevel(string name)
		{
			var async = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
			// SetActiveScene needs the scene fully loaded, so the coroutine first yields on the
			// load operation.
			yield return async;
			Scene introScene = SceneManager.GetSceneByName(name);
			SceneManager.SetActiveScene(introScene);
			foreach (GameObject obj in HideObjects)
				obj.SetActive(false);
		}
	}
}
