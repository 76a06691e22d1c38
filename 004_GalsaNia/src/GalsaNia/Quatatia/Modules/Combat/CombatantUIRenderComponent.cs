/*
 * Renders a 3D preview of a combatant into this object's RawImage. Init tears down any earlier
 * preview, creates the combatant entity through the CombatantFactory, places it at (-100, 100,
 * -20), and registers it with the current instance's entity manager. It then starts a coroutine
 * that, after the frame ends, clones the preview camera, removes fog from the model and shows the
 * camera's target texture. Attachments added later also have their _FogTex cleared, and the first
 * fog texture found is remembered. DeInit puts that texture back on the attachments before
 * removing the entity and destroying the camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Combat.Stats;
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Attachment;
namespace GalsaNia.Quatatia.Modules.Combat
{
	public class CombatantUIRenderComponent : MonoBehaviour
	{
		private Camera Camera;
		private GameObject _gameObject;
		public GameObject CameraPrefab;
		private GameEntity _combatant;
		private IEntityManager _entityManager;
		/// <summary>
		/// Holds the first non-null _FogTex taken from an attachment material, which DeInit
		/// restores onto the attachments.
		/// </summary>
		private Texture _fogTexture;

		// Offset that gets added ontop of objects position to look-at.
		public Vector3 OffsetLookAt = new Vector3(0f, 0f, 0f);

		// Position the preview camera is placed at.
		private Vector3 _offsetCamera = new Vector3(-100f, -9.2f, -101.8f);

		public void Init(ICombatantData data)
		{
			// Calling DeInit first lets Init be called repeatedly; the previous entity, handler,
			// coroutine and camera are released before a new preview is built.
			this.DeInit();

			var _factory = ServiceLocator.Instance.GetService<Park.IFactoryManager>().GetFactory<CombatantFactory>();
			this._combatant = _factory.CreateEntity(data.GameObjectId, data);
			this._combatant.Spatial.MoveTo(-100f, 100f, -20f);
			this._entityManager = ServiceLocator.Instance.GetService<Park.IInstanceManager>().Current.EntityManager;
			this._entityManager.AddEntity(this._combatant);
			// This handler is unsubscribed in DeInit before the entity is removed.
			this._combatant.GetModule<AttachmentModule>().OnAttached += OnAttached;
			StartCoroutine(WaitForPrefab());
		}

		IEnumerator WaitForPrefab()
		{
			// Camera cloning and reading the renderer's PrefabInstance happen only after this
			// wait, not inside Init.
			yield return new WaitForEndOfFrame();

			// Clone Camera from prefab variable.
			this.Camera = EntityCloner.Clone("PreviewCam", this.CameraPrefab.GetComponent<Camera>(), new Vector3(0f, 0f, 0f), Quaternion.identity);
			
			// Get game-object reference from loaded CombatantItem.
			this._gameObject = (this._combatant.Renderer as MeshRenderModule).PrefabInstance;

			// Fit game-object for purpose.
			this.FitGameObjectForPurpose(this._gameObject);

			// Set gameobject beside the camera.
			this._gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);

			// Set gameobjects rotation.
			this._gameObject.transform.rotation = Quaternion.Euler(0f, 150f, 0f);



			// The texture and camera are set up only once the camera and game object exist; both
			// update methods check for them.
			this.UpdateTexture();
			this.UpdateCamera();
		}

		private void FitGameObjectForPurpose(GameObject toFit)
		{
			SkinnedMeshRenderer[] skinMeshRender = toFit.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer renderer in skinMeshRender)
			{
				renderer.material.SetTexture("_FogTex", null);
			}
		}

		private void OnAttached(GameObject attached)
		{
			SkinnedMeshRenderer[] skinMeshRender = attached.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer renderer in skinMeshRender)
			{
				// The check is repeated for every renderer, so renderers whose material has no fog
				// texture are skipped until a non-null one is found.
				if (this._fogTexture == null)
				{
					this._fogTexture = renderer.material.GetTexture("_FogTex");
				}
				renderer.material.SetTexture("_FogTex", null);
			}
		}

		public void DeInit()
		{
			// Stopping coroutines keeps a pending WaitForPrefab from running against a combatant
			// that is about to be removed.
			this.StopAllCoroutines();

			if (this._combatant != null)
			{
				foreach (GameObject attachment in this._combatant.GetModule<AttachmentModule>().AttachedAssets.Values)
				{
					SkinnedMeshRenderer[] skinMeshRender = attachment.GetComponentsInChildren<SkinnedMeshRenderer>();
					foreach (SkinnedMeshRenderer renderer in skinMeshRender)
					{
						renderer.material.SetTexture("_FogTex", this._fogTexture);
					}
				}
				this._combatant.GetModule<AttachmentModule>().OnAttached -= OnAttached;
				this._entityManager.RemoveEntity(this._combatant);
				this._combatant = null;
			}

			// Unity's object truthiness treats destroyed objects as false, so a camera already
			// destroyed is not destroyed again.
			if (this.Camera && this.Camera.gameObject)
				UnityEngine.Object.Destroy(this.Camera.gameObject);
		}

		public void UpdateCamAndTexture()
		{
			this.UpdateTexture();
			this.UpdateCamera();
		}

		private void UpdateTexture()
		{
			if (this.Camera != null)
			{
				GetComponent<RawImage>().texture = this.Camera.targetTexture;
			}
		}

		/// <summary>
		/// Puts the camera at the fixed _offsetCamera world position, and writes it only when it
		/// differs. It does nothing until both the preview object and the camera exist.
		/// </summary>
		public void UpdateCamera()
		{
			// Move camera.
			if (this._gameObject != null && this.Camera != null)
			{
				var renderer = this._gameObject.GetComponent<BoxCollider>();
				// Position camera.
				Vector3 objectCenter = this._gameObject.transform.position + this.OffsetLookAt;
				Vector3 cameraPosition = this._offsetCamera;

				// Assign new Camera position.
				if (this.Camera.transform.position != cameraPosition)
				{
					this.Camera.transform.position = cameraPosition;
				}
			}
		}
	}
}
