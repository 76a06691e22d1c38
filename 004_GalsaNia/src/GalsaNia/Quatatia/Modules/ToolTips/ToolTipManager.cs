/*
 * Scene singleton that keeps at most one tooltip on screen. ShowToolTip replaces the current
 * tooltip with a new instance of the config's prefab and positions it at the end of the frame. The
 * HideToolTip overloads destroy the tooltip only for its owner and tell its trigger through
 * NotifyHidden. Requests to show are refused until AllInitializedMessage arrives and again after
 * DeInitializeApplicationMessage.
 */
using System;
using System.Collections;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.DragDrop;
using UnityEngine;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.ToolTips
{
	public class ToolTipManager : MonoBehaviour
	{
		private static ToolTipManager instance;

		public static ToolTipManager Instance
		{
			get
			{
				// Falls back to a scene search when used before Awake has run.
				if (instance == null)
				{
					instance = FindObjectOfType<ToolTipManager>();
				}

				return instance;
			}
		}

		public RectTransform CanvasRect;
		private BaseToolTipView _currentToolTip;
		private bool _initialized;

		private void Awake()
		{
			instance = this;
			var bus = ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>();
			bus.Subscribe<DeInitializeApplicationMessage>(OnGameDeinit);
			bus.Subscribe<AllInitializedMessage>(OnGameInit);
		}

		public void ShowToolTip(IToolTipConfig config, Vector3 position)
		{
			if (!_initialized)
			{
				return;
			}

			HideToolTip();

			var im = ServiceLocator.Instance.GetService<IInputManager>();
			// No tooltip is made while drag-drop input is active, and the trigger is reset so it
			// does not count as shown.
			if (im.GetCurrentInputMode() is DragDropInputMode)
			{
				//manager is busy dragging something
				if (config.Trigger != null)
					config.Trigger.NotifyHidden();

				return;
			}
			
			GameObject prefab = Resources.Load("Prefabs/UI/ToolTips/" + config.PrefabName) as GameObject;
			GameObject go = (GameObject)GameObject.Instantiate(prefab);

			BaseToolTipView tooltip = go.GetComponent<BaseToolTipView>();

			// Passing false keeps the prefab's local position, rotation and scale.
			go.transform.SetParent(gameObject.transform, false);
			_currentToolTip = tooltip;

			go.gameObject.SetActive(true);
			tooltip.SetData(config);
			// The tooltip is parked off-screen until RepositionToolTip runs, because its size is
			// only known after layout at the end of the frame.
			_currentToolTip.RectTransform.anchoredPosition = new Vector2(-2000, -2000);

			StartCoroutine(RepositionToolTip(position));
		}


		public IEnumerator RepositionToolTip(Vector3 position)
		{
			yield return new WaitForEndOfFrame();
			if (_currentToolTip != null)
				_currentToolTip.RectTransform.anchoredPosition = KeepInBounds(ToScreenPoint(position),
					_currentToolTip.RectTransform);
		}

		public void UpateToolTipPosition(Vector2 delta)
		{
			if (_currentToolTip != null)
			{
				_currentToolTip.RectTransform.anchoredPosition = _currentToolTip.RectTransform.anchoredPosition + ToScreenPoint(delta);
			}
		}

		/// <summary>
		/// Converts pixels to canvas units. For example, a canvas 1920 wide on a 960-pixel screen
		/// scales an x of 100 to 200.
		/// </summary>
		private Vector2 ToScreenPoint(Vector2 pos)
		{
			return new Vector2(pos.x * (CanvasRect.sizeDelta.x / Screen.width),
				pos.y * (CanvasRect.sizeDelta.y / Screen.height));
		}

		public void HideToolTip(BaseToolTipTrigger trigger)
		{
			// Only the trigger that owns the current tooltip can hide it.
			if (_currentToolTip != null && _currentToolTip.GetData().Trigger == trigger)
			{
				HideToolTip();
			}
		}

		public void HideToolTip(BaseToolTipView toolTip)
		{
			if (_currentToolTip == toolTip)
			{
				HideToolTip();
			}
		}

		public void HideToolTip()
		{
			if (_currentToolTip != null)
			{
				// The trigger is notified before the tooltip is destroyed, so its Displayed flag
				// is cleared.
				if (_currentToolTip.GetData().Trigger != null)
				{
					_currentToolTip.GetData().Trigger.NotifyHidden();
				}
				Destroy(_currentToolTip.gameObject);
				_currentToolTip = null;
			}
		}

		protected Vector3 KeepInBounds(Vector3 startPos, RectTransform rect)
		{
			// Clamps so the whole rect stays on the canvas. For example, with a canvas 1000 wide
			// and a rect 300 wide, an x of 800 becomes 700. Horizontally the left check runs last
			// and wins; vertically the top check runs last and wins.
			float canvasWidth = CanvasRect.sizeDelta.x;
			float canvasHeight = CanvasRect.sizeDelta.y;

			Vector3 retVal = new Vector3(startPos.x, startPos.y, startPos.z);

			if (startPos.x + rect.rect.width > canvasWidth)
			{
				retVal.x = canvasWidth - rect.rect.width;
			}

			if (startPos.x < 0f)
			{
				retVal.x = 0f;
			}

			if (startPos.y < 0f)
			{
				retVal.y = 0;
			}

			if (startPos.y + rect.rect.height > canvasHeight)
			{
				retVal.y = canvasHeight - rect.rect.height;
			}

			return retVal;
		}

		void OnGameDeinit(DeInitializeApplicationMessage msg)
		{
			_initialized = false;
			HideToolTip();
		}

		void OnGameInit(AllInitializedMessage msg)
		{
			_initialized = true;
		}
	}

}
