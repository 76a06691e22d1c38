using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
	public class AlignSceneViewToCamera : MonoBehaviour
	{
		public Camera GameCamera;
		public Camera UICamera;
		public KeyCode GameKey;
		public KeyCode UIKey;
		public KeyCode JobProviderKey;

#if UNITY_EDITOR
		private void Awake()
		{
			DontDestroyOnLoad(this);
		}

		private void Update()
		{
			var editing = !Application.isPlaying;
			if (UnityEditor.SceneView.lastActiveSceneView == null) return;

			if (UnityEditor.SceneView.lastActiveSceneView.camera != Camera.main && Input.GetKeyDown(GameKey))
				ViewCamera(GameCamera);
			else if (UnityEditor.SceneView.lastActiveSceneView.camera != UICamera && Input.GetKeyDown(UIKey))
				ViewCamera(UICamera);
			else if (editing)
			{
				Camera progeressCamera = Camera.main;
				if (MapSwitching.Scripts.MapSwitcher.Instance != null)
				{
					MapSwitching.Scripts.MapSwitcher switcher = MapSwitching.Scripts.MapSwitcher.Instance;
					if (switcher != null)
					{
						MapSwitching.Scripts.PositionConfig positionConfig = switcher.GetMapConfig(switcher.CurrentMapName);
						if (positionConfig != null && positionConfig.TransitionCamera != null)
						{
							progeressCamera = positionConfig.TransitionCamera;
						}
					}
				}

				if (UnityEditor.SceneView.lastActiveSceneView.camera != progeressCamera &&
					Input.GetKeyDown(JobProviderKey))
					ViewCamera(progeressCamera);
			}
		}

		private void ViewCamera(Camera camera)
		{
			UnityEditor.SceneView.lastActiveSceneView.AlignViewToObject(camera.transform);
		}
#endif
	}
}
