/*
 * Takes animation event ids as strings, looks each up in the AutoAnimationController's configs and
 * notifies registered listeners. It then acts on the event's "type" property: attach, detach,
 * toggle visibility, publish hit messages or play a sound. The controller and message bus are
 * fetched in Awake, and the sound manager is fetched lazily on first use. Attach and detach go
 * through the entity's AttachmentModule when Entity is set, and otherwise fall back to a
 * CutsceneAttachmentComponent on the same object. The equipped item comes either from the entity's
 * equipment slots or from the global IEquipmentManager.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using GalsaNia.Animations;
using GalsaNia.Animations.Config;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Combat.Equipment;
using GalsaNia.Quatatia.Modules.Combat.Entities;
using GalsaNia.Quatatia.Modules.Attachment.Scripts;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Attachment;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.User.Messages;

namespace GalsaNia.Scripts.Animations  {
	public class AnimationEventHandler : MonoBehaviour, IAnimationEventHandler {

		/// <summary>
		/// Together with _lastFrameCount, remembers the last event so the same id arriving twice in
		/// one frame is handled once.
		/// </summary>
		string _lastEventString;
		int _lastFrameCount;

		AutoAnimationController _controller;

        private System.Random random = new System.Random(); 

        private IMessageBus _bus;
	
		private ISoundManager _soundManager;

		private HashSet<IAnimationEventListener> _listeners = new HashSet<IAnimationEventListener>();

		public GameEntity Entity { get; set; }

        private void Awake()
        {
            _controller = gameObject.GetComponent<AutoAnimationController>();
	        _bus = ServiceLocator.Instance.GetService<IMessageBus>();
        }

		/// <summary>
		/// Resolved on first access rather than in Awake, then cached.
		/// </summary>
		private ISoundManager _SoundManager {
			get {
				if (_soundManager == null) {
					_soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
				}

				return _soundManager;
			}
		}

		/// <summary>
		/// Searches every config, state and animation in order, and the first event with a matching
		/// Id wins, so duplicate ids resolve to the earliest one. Returns null when Awake found no
		/// controller.
		/// </summary>
		private AnimationEventConfig GetEventFromStates(string eventstring) {
			
			if (_controller != null) {
				
				foreach (AutoAnimationConfig config in _controller.configs) {
					foreach (AutoAnimationStateConfig state in config.States) {
						foreach (AutoAnimationAnimConfig anim in state.Animations) {
							foreach (AnimationEventConfig animEvent in anim.Events) {
								if (animEvent.Id == eventstring) {
									return animEvent;
								}
							}
						}
					}
				}
			}
			return null;
		}


		public void SetAnimationEvent(string eventstring) {

			// Calls made outside play mode are ignored.
			if (!Application.isPlaying)
			{
				return;
			}
			if (eventstring == _lastEventString && ((Time.frameCount == _lastFrameCount))) {
				return;
			}
			
			_lastEventString = eventstring;
		    _lastFrameCount = Time.frameCount;

			AnimationEventConfig eventConfig = GetEventFromStates(eventstring);

			if (eventConfig != null) {

				// ToArray copies the set, so listeners can register or unregister during the
				// callback without breaking the loop.
				foreach (var listener in _listeners.ToArray()) {
					listener.OnAnimationEvent(eventConfig);
				}


				// Listeners are notified for every event that is found, while a missing or unknown
				// type triggers nothing more.
				switch (eventConfig.Properties.GetProperty<string>("type", null)) {
					case "attachment":
						AttachObject(eventConfig);
						break;
					case "visibility":
						Visibility(eventConfig);
						break;
					case "detachment":
						DetachObject(eventConfig);
						break;
					case "hit":
						HitEvent(eventConfig);
						break;
					case "sfx":
						Sfx(eventConfig);
						break;
				}
				
			}
		}
		

		
		private void Sfx (AnimationEventConfig eventConfig) {
			_SoundManager.PlaySound( eventConfig.Properties.GetProperty<string>("sfxId", null), null, false);
		}
		
		private void AttachObject(AnimationEventConfig eventConfig) {
		
	        // "equippedItem" attaches the resolved equipped item to targetBone and needs Entity.
	        // Any other value uses the explicit assetId.
	        switch (eventConfig.Properties.GetProperty<string>("attachmentType", null))
			{
				case "equippedItem":
				
					if (Entity != null)
					{
						string equippedItem = GetEquippedItem(false);
						Entity.GetModule<AttachmentModule>().Attach(equippedItem, eventConfig.Properties.GetProperty<string>("targetBone", null));
					}
					
					break;
				
				default:
	                 if (eventConfig.Properties.GetProperty<string>("assetId", null) != null)
	                 {
						 if (Entity != null)
						 {
	                         Entity.GetModule<AttachmentModule>().Attach(eventConfig.Properties.GetProperty<string>("assetId", null), eventConfig.Properties.GetProperty<string>("targetBone", null));
						 }
						 else
						 {
							 CutsceneAttachmentComponent cutAttachmentComponent;
							 cutAttachmentComponent = gameObject.GetComponent<CutsceneAttachmentComponent>();
							 if (cutAttachmentComponent != null)
							 {
								 cutAttachmentComponent.Attach(eventConfig.Properties.GetProperty<string>("assetId", null), eventConfig.Properties.GetProperty<string>("targetBone", null));
							 }
						 }
	                 }
					break;
			}
		}

		private void DetachObject(AnimationEventConfig eventConfig) {
			switch (eventConfig.Properties.GetProperty<string>("detachmentType", null))
			{
				case "equippedItem":
					
					// Detaching the equipped item needs the global manager to have an equipped
					// slot even when Entity is set. Passing true lets GetEquippedItem fall back to
					// the slot's last item id.
					IEquipmentManager equipmentManager = ServiceLocator.Instance.GetService<IEquipmentManager>();
					if (Entity != null && equipmentManager.EquippedSlot != null)
					{
						string equippedItem = GetEquippedItem(true);
						Entity.GetModule<AttachmentModule>().Detach(equippedItem, true);
					}
					
					break;
				
				default:
					if (eventConfig.Properties.GetProperty<string>("assetId", null) != null)
	                 {
						if (Entity != null)
                        {
                            Entity.GetModule<AttachmentModule>().Detach(eventConfig.Properties.GetProperty<string>("assetId", null), true);
                        }
                        else
						{
	                        CutsceneAttachmentComponent cutAttachmentComponent;
	                        cutAttachmentComponent = gameObject.GetComponent<CutsceneAttachmentComponent>();
	                        if (cutAttachmentComponent != null)
	                        {
		                        cutAttachmentComponent.Detach(eventConfig.Properties.GetProperty<string>("assetId", null), eventConfig.Properties.GetProperty<string>("targetBone", null), true);
	                        }
						}
	                 }
					break;
			}
		}

		private void Visibility(AnimationEventConfig eventConfig) {

			string assetId = string.Empty;

			IEquipmentManager equipmentManager = ServiceLocator.Instance.GetService<IEquipmentManager>();
			
			bool makeActive = eventConfig.Properties.GetProperty<bool>("visibility", true);
			// An explicit assetId takes precedence over the equipped item.
			if ( eventConfig.Properties.GetProperty<string>("assetId", null) != null ) {
				assetId = eventConfig.Properties.GetProperty<string>("assetId", null);
			} else {
				switch (eventConfig.Properties.GetProperty<string>("attachmentType", null))
				{
					case "equippedItem":
						assetId = GetEquippedItem(false);
						break;
				}
			}

			// Searches all descendants, inactive ones included, so hidden objects can be found and
			// shown again. The first object whose name matches is toggled.
			Transform trans = gameObject.GetComponentsInChildren<Transform>(true).Where( delegate(Transform each) { return each.gameObject.name == assetId; } ).FirstOrDefault();
			if (trans != null) 
			{
				trans.gameObject.SetActive(makeActive);
			}
		}

		/// <summary>
		/// With an entity that has the provider, returns the ProductId of the first slot whose item
		/// has positive durability and belongs to the rightHand category. Otherwise it resolves the
		/// global equipped item's model name through IProductManager. When the slot is empty, only
		/// detach events use LastItemId, so a just-removed item can still be detached.
		/// </summary>
		private string GetEquippedItem(bool detachEvent)
		{
			if (Entity != null && Entity.HasModule<EquippableCombatantDataProvider>())
			{
				var data = Entity.GetModule<EquippableCombatantDataProvider>().Data as VOEquippableCombatantData;
				// Item must be both active and have non-0 Durability
				VOEquipmentSlot slot = data.EquipmentSlots.FirstOrDefault(
					delegate(VOEquipmentSlot e) { return e.Item != null && e.Item.GetExtensionData<IEquipment>().Durability > 0 &&
						e.Item.ProductTemplate.Categories.Contains( ProductCategory.rightHand) ; });

				return slot != null ? slot.Item.ProductId : string.Empty;
			}
			
			IEquipmentManager equipmentManager = ServiceLocator.Instance.GetService<IEquipmentManager>();

			if (equipmentManager.EquippedSlot == null)
			{
				return string.Empty;
			}

			if (equipmentManager.EquippedSlot.Item == null)
			{
				return detachEvent ? GetAssetnameForProduct(equipmentManager.EquippedSlot.LastItemId) : string.Empty;
			}

			string itemId = equipmentManager.EquippedSlot.Item.ProductId;

			return GetAssetnameForProduct(itemId);
		}

		private string GetAssetnameForProduct(string productId)
		{
			IProductManager productManager = ServiceLocator.Instance.GetService<IProductManager>();
					
			return productManager.GetModelForTemplate(productId);
		}

		/// <summary>
		/// When the AttachmentModule resolves targetBone, publishes an effect trigger carrying the
		/// event name and a hit message at that position. Otherwise it publishes only a hit message
		/// at this object's position.
		/// </summary>
		private void HitEvent(AnimationEventConfig eventConfig) {
			if (Entity != null && Entity.HasModule<AttachmentModule>())
			{
				Transform attachmentPos = Entity.GetModule<AttachmentModule>().GetAttachmentPosition(eventConfig.Properties.GetProperty<string>("targetBone", null));
                if (attachmentPos != null)
                {
                    _bus.Publish(new AnimationTriggerEffectMessage(this, eventConfig.Name, attachmentPos.position));
                    _bus.Publish(new HitEventMessage(this, attachmentPos.position));
                }
                else
                {
                    _bus.Publish(new HitEventMessage(this, gameObject.transform.position));
                }
			}
			else
			{
				_bus.Publish(new HitEventMessage(this, gameObject.transform.position));
			}
		}

		/// <summary>
		/// The HashSet ignores duplicate registrations, so one UnRegister call removes the
		/// listener.
		/// </summary>
		public void Register(IAnimationEventListener listener) {
			_listeners.Add(listener);
		}

		public void UnRegister(IAnimationEventListener listener) {
			_listeners.Remove(listener);
		}
	}
}
