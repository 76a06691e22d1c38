/*
 * Base for UI elements that show a tooltip on hover or press. Pointer events store the
 * PointerEventData and call DelayedShow, which calls Show when MayTrigger allows it. Show then has
 * the subclass's CreateToolTip build the tooltip through ToolTipManager. Update polls the stored
 * event each frame: it triggers again after the pointer moves, hides when the event is cleared,
 * and makes the tooltip follow the pointer while a drag-drop item is held. The manager calls
 * NotifyHidden, which only resets flags, so hiding never loops back.
 */
using System;
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Input.DragDrop;
using UnityEngine.EventSystems;

namespace GalsaNia.Quatatia.Modules.ToolTips
{
	public abstract class BaseToolTipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,
		IPointerDownHandler, IPointerUpHandler
	{
		/// <summary>
		/// When false, a tooltip that is already shown stays after the pointer leaves.
		/// </summary>
		public bool HideOnMouseExit = true;
		public float OffsetX = 50;
		public float OffsetY = 50;

		[Range(0, 10)]
		public float Delay;

		protected Vector2 _currentPosition;
		private bool _displayed;
		public bool Displayed { get { return _displayed; } }

		/// <summary>
		/// Counts how many times Show has displayed a tooltip.
		/// </summary>
		private int _triggered;
		public int Triggered
		{
			get { return _triggered; }
		}

		private PointerEventData _eventData;
		private bool _dragging;
		protected RectTransform _rectTransform;

		private void Awake()
		{
			_rectTransform = gameObject.GetComponent<RectTransform>();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			_currentPosition = eventData.position;
			_eventData = eventData;
			DelayedShow();
		}

		private void DelayedShow()
		{
			if (MayTrigger())
			{
				Show();
			}
		}

		/// <summary>
		/// Subclasses override this to veto showing.
		/// </summary>
		protected virtual bool MayTrigger()
		{
			return true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// Exits during a drag are ignored so the tooltip can keep following the dragged item.
			if (!_dragging)
			{
				if (HideOnMouseExit == false && _displayed)
				{
					return;
				}
				_eventData = null;

				if (!_displayed)
				{
					CancelInvoke("Show");
				}
				else
				{
					Hide();
				}
			}
		}

		private void Update()
		{
			// A drag started while the tooltip was shown: move the tooltip to the pointer once,
			// then follow it by deltas below.
			if (!_dragging && _displayed && DragDropManager.ItemBeingDragged != null && _eventData != null)
			{
				_dragging = true;
				ToolTipManager.Instance.StartCoroutine(ToolTipManager.Instance.RepositionToolTip(_eventData.position));
			}

			if (_eventData != null && _eventData.position != _currentPosition)
			{
				_currentPosition = _eventData.position;
				if (_dragging)
				{
					if (DragDropManager.ItemBeingDragged != null)
					{
						ToolTipManager.Instance.UpateToolTipPosition(_eventData.delta);
					}
				}
				else
				{
					CancelInvoke("Show");
					if (!_displayed)
					{
						DelayedShow();
					}
				}
			}
			else if (_eventData == null)
			{
				if (!_displayed)
				{
					CancelInvoke("Show");
				}
				else
				{
					Hide();
				}
			}

			// The drag has ended, so clear the drag state and hide.
			if (_dragging && DragDropManager.ItemBeingDragged == null)
			{
				_dragging = false;
				if (!_displayed)
				{
					CancelInvoke("Show");
					_eventData = null;
				}
				else
				{
					Hide();
				}
			}
		}

		protected void Show()
		{
			if (gameObject.activeInHierarchy)
			{
				_displayed = true;
				_triggered++;

				Vector2 pos = _rectTransform.ToScreenPoint();

				// The offset, for example (50, 50), is scaled by ScaledToScreen before it is added
				// to the element's screen point.
				Vector2 offset = new Vector2(OffsetX, OffsetY).ScaledToScreen("UI_PopUp");
				CreateToolTip(pos + offset);
			}
			else
			{
				Hide();
			}
		}

		public void Hide()
		{
			_eventData = null;
			CancelInvoke("Show");
			_displayed = false;
			_dragging = false;
			ToolTipManager.Instance.HideToolTip(this);
		}

		public void NotifyHidden()
		{
			_eventData = null;
			_displayed = false;
		}

		protected abstract void CreateToolTip(Vector2 position);

		public void OnPointerDown(PointerEventData eventData)
		{
			// Presses are ignored while a tooltip is shown, so a touch does not make it again.
			if (_displayed)
			{
				return;
			}
			_eventData = eventData;
			_currentPosition = eventData.position;
			DelayedShow();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// A release that ends a drag leaves the cleanup to Update.
			if (eventData.dragging)
			{
				return;
			}


			if (!_displayed)
			{
				CancelInvoke("Show");
			}
			else
			{
				Hide();
			}
		}

		/// <summary>
		/// Hiding on disable and on destroy keeps the tooltip from outliving its trigger.
		/// </summary>
		private void OnDisable()
		{
			Hide();
		}

		private void OnDestroy()
		{
			Hide();
		}
	}

}
