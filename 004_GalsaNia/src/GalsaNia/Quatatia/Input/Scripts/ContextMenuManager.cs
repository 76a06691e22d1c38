/*
 * Keeps at most one context menu open, driven by bus messages for show, hide, refresh and
 * visibility. It also hides the menu on dude movement, navigation, park switching and app
 * teardown. Show loads a prefab named after the menu type, wires it to the entity and config, and
 * stops the player from being attacked. Hide raises ClosedEvent, which publishes
 * ContextMenuClosedMessage and runs the config's OnClosed callback, then destroys the menu and
 * lifts the attack block.
 */
using System;

using GalsaNia.Core;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Dude;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Park.Messages;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Core.Application;

namespace GalsaNia.Quatatia.Input.Scripts
{
	public class ContextMenuManager : MonoBehaviour
	{
		public RectTransform RootTransform;

		private GameEntity _entity;

		private IMessageBus _bus;
		private ContextMenuBase _currentMenu;
		private ISoundManager _soundManager;

		/// <summary>
		/// Always carries OnMenuClosed, and while a menu is open it also carries that menu's
		/// Config.OnClosed.
		/// </summary>
		public event ContextMenuClosed ClosedEvent;

		private void Awake()
		{
			_bus = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<IMessageBus>();
			_soundManager = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<ISoundManager>();
			
			_bus.Subscribe<ShowContextMenuMessage>(OnShowContextMenu);
			_bus.Subscribe<HideContextMenuMessage>(OnHideContextMenu);
			_bus.Subscribe<DudeMovedMessage>(OnDudeMoved);
			_bus.Subscribe<RefreshContextMenuMessage>(OnRefreshContextMenu);
			_bus.Subscribe<Navigate>(OnNavigate);
			_bus.Subscribe<DeInitializeApplicationMessage>(OnDeInitializeApp);
			_bus.Subscribe<ParkSwitchingMessage>(OnParkSwitching);
			
			_bus.Subscribe<SetContextMenuVisibilityMessage>(OnSetContextMenuVisiblity);
			
			// Hooked once here, so every Hide that closes a menu publishes
			// ContextMenuClosedMessage.
			ClosedEvent += OnMenuClosed;
		}

		private void OnRefreshContextMenu(RefreshContextMenuMessage msg)
		{
			if(_currentMenu != null)
			{
				_currentMenu.Init();
			}
		}

		private void OnSetContextMenuVisiblity(SetContextMenuVisibilityMessage msg)
		{
			SetContextMenuVisibility( msg.Visible, msg.ContextMenu );
		}

		private void OnShowContextMenu(ShowContextMenuMessage msg)
		{
			Show( msg.Entity, msg.ContextMenu, msg.Config );
		}

		private void OnHideContextMenu(HideContextMenuMessage msg)
		{
			Hide( msg.ContextMenu );
		}

		/// <summary>
		/// Passing the open menu's own type means whatever menu is open gets hidden.
		/// </summary>
		private void OnDudeMoved(DudeMovedMessage msg)
		{
			if (_currentMenu != null)
			{
				Hide(_currentMenu.GetType());
			}
		}

		/// <summary>
		/// Calling Hide() first closes any open menu, so at most one stays open. The prefab path
		/// uses the type's simple name: a type named MyMenu loads Prefabs/UI/ContextMenus/MyMenu.
		/// If the prefab is missing, an error is logged and no menu is open afterwards.
		/// </summary>
		public void Show(GameEntity entity, Type contextMenu, IContextMenuConfig config = null)
		{
			Hide();
			_entity = entity;
			string path = string.Format("Prefabs/UI/ContextMenus/{0}", contextMenu.Name);
			var go = Resources.Load<GameObject>(path);
			if( go != null )
			{
				var instance = Instantiate(go);
				instance.transform.SetParent( RootTransform  , false);
				_currentMenu = instance.GetComponent<ContextMenuBase>();
				_currentMenu.RootCanvasRect = RootTransform;
				_currentMenu.Entity = _entity;
				_currentMenu.Config = config;
				_currentMenu.Manager = this;
				
				if (_currentMenu.Config != null && _currentMenu.Config.OnClosed != null)
				{
					// Removed again in Hide after ClosedEvent fires, so this callback runs once,
					// for this menu only.
					ClosedEvent += _currentMenu.Config.OnClosed;
				}
				_currentMenu.Init();
				
				// Balanced by SetMayBeAttacked(true, ...) in Hide.
				PlayerModule.Instance.SetMayBeAttacked(false, MayNotBeAttackedReason.OpenContextMenu);
			}
			else
			{
				GalsaNia.Core.Utils.Logger.Log("Unable to find/show context menu '" + contextMenu.Name + "'", LogLevel.ERROR);
			}
		}

		private void OnMenuClosed()
		{
			_bus.Publish(new ContextMenuClosedMessage(this));
		}

		/// <summary>
		/// Show/hide context menu
		/// </summary>
		/// <param name="visible">Show if true</param>
		/// <param name="type">If null, then all context menus get shown/hidden, otherwise only the menu with type 'type' is shown/hidden </param>
		public void SetContextMenuVisibility(bool visible, Type type = null)
		{
			if (_currentMenu != null)
			{
				if (type == null || _currentMenu.GetType() == type)
				{
					_currentMenu.SetContextMenuVisibility(visible);
				}
			}
		}

		/// <summary>
		/// Hide context menu
		/// </summary>
		/// <param name="type">If null, then all context menus get destroyed, otherwise only the menu with type 'type' is destroyed </param>
		public void Hide(Type type = null)
		{
			// A type that differs from the open menu's type leaves the menu open. ClosedEvent
			// fires before the config callback is detached and the menu is destroyed.
			if (_currentMenu != null)
			{
				if (type == null || _currentMenu.GetType() == type)
				{
					_entity = null;

					if (ClosedEvent != null)
					{
						ClosedEvent();
					}

					if (_currentMenu != null)
					{
						if (_currentMenu.Config != null && _currentMenu.Config.OnClosed != null)
						{
							ClosedEvent -= _currentMenu.Config.OnClosed;
						}
						_currentMenu.HideAndDestroy();
						_currentMenu = null;
						
					}
						
					PlayerModule.Instance.SetMayBeAttacked(true, MayNotBeAttackedReason.OpenContextMenu);
				}
			}
		}

		private void OnNavigate(Navigate navigate)
		{
			if (navigate.Action == NavigateAction.Show && navigate.HideContextMenu)
			{
				Hide();
			}
		}

		private void OnParkSwitching(ParkSwitchingMessage msg)
		{
			Hide();
		}

		/// <summary>
		/// Tears down the menu without raising ClosedEvent and without restoring the player's
		/// attackable state, unlike Hide.
		/// </summary>
		private void OnDeInitializeApp(DeInitializeApplicationMessage msg)
		{
			if (_currentMenu != null)
			{
				_entity = null;

				if (_currentMenu.Config != null && _currentMenu.Config.OnClosed != null)
				{
					ClosedEvent -= _currentMenu.Config.OnClosed;
				}
                _currentMenu.HideAndDestroy();
                _currentMenu = null;
            }

		}
	}
}
