/*
 * Previews and applies pattern textures on a park object's mesh while an inventory item is dragged
 * over it. The mesh's main texture is copied once into a readable texture whose alpha channel
 * marks which of three pattern slots, _PatternTex1 to _PatternTex3, lies under a point. During a
 * drag over the mesh, every sibling handler under the same parent shows the dragged pattern in the
 * hovered slot and the stored textures in the other slots. Leaving the mesh or dropping restores
 * the stored textures from the object's data. A drop first asks for confirmation in a popup; on
 * yes, the entity's interaction module runs an action that changes the pattern through the pattern
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.DragDrop;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalsaNia.Quatatia.Modules.Items.Patterns.Scripts
{
	public class PatternDropHandler : MonoBehaviour, ISceneDropHandler
	{
		private Texture2D _mainTex;
		private MeshRenderer _renderer;
        private VisualGameEntityBinding _entityBinding;
		/// <summary>
		/// Readable copies of main textures, keyed by texture name and shared by every handler, so
		/// each distinct texture is copied only once.
		/// </summary>
		private static Dictionary<string, Texture2D> _pickingTextures = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Holds the texture each pattern slot had in the material at Awake. These are used
        /// wherever the object's data stores no pattern for a slot.
        /// </summary>
        private Dictionary<string, Texture> _defaultPatterns;

        private VOParkObject _data
        {
            get { return _entityBinding.Entity.GetModule<ParkObjectDataProvider>().Data; }
        }

		private void Awake()
		{
			// Awake needs a MeshRenderer among the children and a VisualGameEntityBinding among
			// the parents. The _data accessor reads the ParkObjectDataProvider module through that
			// binding.
			_renderer = gameObject.GetComponentInChildren<MeshRenderer>();
			_entityBinding = gameObject.GetComponentInParent<VisualGameEntityBinding>();
			SetMainTex();

            _defaultPatterns = new Dictionary<string, Texture>();

            _defaultPatterns.Add("_PatternTex1", _renderer.material.GetTexture("_PatternTex1"));
            _defaultPatterns.Add("_PatternTex2", _renderer.material.GetTexture("_PatternTex2"));
            _defaultPatterns.Add("_PatternTex3", _renderer.material.GetTexture("_PatternTex3"));
        }

		private void SetMainTex()
		{
			// GetPixel needs a CPU-readable texture. So the main texture is blitted into a
			// temporary render texture and read back into a new Texture2D with ReadPixels.
			var unappliedTex = _renderer.material.mainTexture as Texture2D;
			if (_pickingTextures.ContainsKey(unappliedTex.name))
			{
				_mainTex = _pickingTextures[unappliedTex.name];
			}
			else
			{
				var renderTex = RenderTexture.GetTemporary(unappliedTex.width, unappliedTex.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
				Graphics.Blit(unappliedTex, renderTex);
				// ReadPixels reads from the active render texture. Afterwards the previous one is
				// restored and the temporary one released.
				var previous = RenderTexture.active;
				RenderTexture.active = renderTex;
				_mainTex = new Texture2D(unappliedTex.width, unappliedTex.height, TextureFormat.ARGB32, true);
				_mainTex.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
				_mainTex.Apply();
				RenderTexture.active = previous;
				RenderTexture.ReleaseTemporary(renderTex);
				_pickingTextures.Add(unappliedTex.name, _mainTex);
			}
		}

		public MeshRenderer GetMeshRenderer()
		{
			return _renderer;
        }

        public void RefreshTextures(string excludeSlot = "")
        {
            // Restores each material's three slots from stored data or defaults. The slot named by
            // excludeSlot is left alone so a preview there survives; the default empty string
            // excludes no slot.
            foreach (var mat in _renderer.materials)
            {
                if (excludeSlot != "_PatternTex1")
                    mat.SetTexture("_PatternTex1", GetCurrentTextureForSlot("_PatternTex1"));
                if (excludeSlot != "_PatternTex2")
                    mat.SetTexture("_PatternTex2", GetCurrentTextureForSlot("_PatternTex2"));
                if (excludeSlot != "_PatternTex3")
                    mat.SetTexture("_PatternTex3", GetCurrentTextureForSlot("_PatternTex3"));
            }
        }

        private void RefreshAllTextures(string excludeSlot = "")
	    {
            // Siblings are all handlers below this object's parent, this one included, so every
            // mesh part of the object is refreshed together.
            var siblings = gameObject.transform.parent.gameObject.GetComponentsInChildren<PatternDropHandler>();
	        foreach (var sibling in siblings)
	        {
	            sibling.RefreshTextures(excludeSlot);
	        }
	    }

        private Texture GetCurrentTextureForSlot(string textureSlot)
        {
            // Falls back to the default captured in Awake when the data has no pattern list or no
            // entry for this slot. The first matching entry wins.
            if (_data.Patterns == null) return _defaultPatterns[textureSlot];

            var pattern = _data.Patterns.FirstOrDefault(e => e.TextureSlot == textureSlot);
            return pattern != null ? pattern.Texture : _defaultPatterns[textureSlot];
        }

		public void OnDragOut(PointerEventData _draggedEventData)
		{
            // Leaving the mesh undoes any preview on all siblings.
            RefreshAllTextures(string.Empty);
		}

		public void OnDragOver(PointerEventData _draggedEventData)
		{
			if (DragDropManager.ItemBeingDragged.DragSource is IInventorySlot)
			{
				var slot = DragDropManager.ItemBeingDragged.DragSource as IInventorySlot;

				// Only a dragged inventory slot holding an item with pattern data gets a preview.
				if (slot.Item != null && slot.Item.ProductTemplate.HasExtensionData<IPatternTemplate>())
				{
					var textureSlot = GetTextureSlotForPosition(UnityEngine.Input.mousePosition);
					if (textureSlot == null)
					{
                        // When the pointer is off the mesh or over an area with no slot, only this
                        // handler's textures are restored.
                        RefreshTextures(string.Empty);
						return;
					}
					// The preview texture is loaded from Resources by the pattern's skin name.
					var patternTex = Resources.Load<Texture>("Textures/Patterns/" + slot.Item.ProductTemplate.GetExtensionData<IPatternTemplate>().PatternSkin);

				    var siblings = gameObject.transform.parent.gameObject.GetComponentsInChildren<PatternDropHandler>();
                    foreach (var sibling in siblings)
                    {
                        // Each sibling first restores the other two slots, which clears a preview
                        // left in a previously hovered slot. It then shows the dragged pattern in
                        // the hovered slot.
                        sibling.RefreshTextures(textureSlot);
                        foreach (var mat in sibling.GetMeshRenderer().materials)
                        {
                            mat.SetTexture(textureSlot, patternTex);
                        }
                    }
				}
			}
		} 

		private string GetTextureSlotForPosition(Vector3 position)
		{
			// The raycast only hits colliders on layer 13. Unity fills textureCoord only when the
			// hit collider is a MeshCollider.
			var layerMask = 1 << 13;
			RaycastHit hit;
			if (!Physics.Raycast(Camera.main.ScreenPointToRay(position), out hit, Mathf.Infinity, layerMask))
			{
				return null;
			}

			// UV coordinates are scaled to pixel indices in the readable copy. For example, uv
			// (0.5, 0.25) on a 256x256 texture reads pixel (128, 64).
			var uv = hit.textureCoord;
			uv.x *= _mainTex.width;
			uv.y *= _mainTex.height;

			var pix = _mainTex.GetPixel((int)uv.x, (int)uv.y);
			// Alpha selects the slot in bands: below 0.125 none, below 0.375 _PatternTex1, below
			// 0.625 _PatternTex2, below 0.875 _PatternTex3, otherwise none. An alpha of 0.5
			// therefore picks _PatternTex2.
			if (pix.a < 0.125f)
			{
				return null;
			}
			return pix.a < 0.375f ? "_PatternTex1" : pix.a < 0.625f ? "_PatternTex2" : pix.a < 0.875f ? "_PatternTex3" : null;
		}

		public bool OnDrop(PointerEventData pointerData)
		{
			if (DragDropManager.ItemBeingDragged.DragSource is IInventorySlot)
			{
				var inventorySlot = DragDropManager.ItemBeingDragged.DragSource as IInventorySlot;
				// A drop is accepted for items whose template lists the pattern product category.
				if (inventorySlot.Item != null && inventorySlot.Item.ProductTemplate.Categories.Contains(ProductCategory.pattern))
				{
					_renderer.material.SetFloat("_HighLight", 0);

                    var entity = _entityBinding.Entity;
                    // The entity, inventory slot and texture slot are captured now, because the
                    // popup callback runs later, when the mouse position may differ.
                    string textureSlot = GetTextureSlotForPosition(UnityEngine.Input.mousePosition);

                    // The preview on this mesh is removed first, even when no slot was hit.
                    RefreshTextures(string.Empty);
					if (textureSlot == null)
					{
						return false;
					}

                    var data = new StandardNotificationData
                    {
                        Title = Loca.Get("notification_apply_pattern_title"),
                        Content = Loca.Get("notification_apply_pattern_content"),
                        Icon = inventorySlot.Item.ProductTemplate.Skin,
                        Priority = PopupPriority.PRIORITY_HIGHEST
                    };

                    ServiceLocator.Instance.GetService<IMessageBus>()
                        .Publish(new ShowPopupMessage(this,
                            new NotificationConfig(typeof(StandardNotification), new[]
                            {
                                new NotificationButton(Loca.Get("alert_button_yes"), not =>
                                {
                                    // On yes, the action is handed to the entity interaction
                                    // module's MoveAndDoSomething. The action applies the pattern
                                    // through ChangeParkObjectPattern.
                                    System.Action action = () =>
                                    {
                                        var manager = ServiceLocator.Instance.GetService<IPatternManager>();
                                        manager.ChangeParkObjectPattern(entity.GetModule<ParkObjectDataProvider>(),
                                            inventorySlot, textureSlot);
                                    };

                                    entity.GetModule<Interaction.EntityInteractionModule>()
                                        .MoveAndDoSomething(action);
                                }, NotificationButtonType.Blue),
                                new NotificationButton(Loca.Get("alert_button_no"), null,
                                    NotificationButtonType.Blue)
                            }, data)));


				    // Nothing is applied until the user confirms, so all siblings return to their
				    // stored textures, and the drop still reports true.
				    RefreshAllTextures(string.Empty);

					return true;
				}
			}
            return false;
		}
    }
}
