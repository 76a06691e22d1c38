/*
 * Turns touch or mouse input into drag callbacks and swipe events, polling once per frame inside a
 * coroutine that never finishes on its own. Touches take priority, and mouse buttons 0 to 2 are
 * read only on frames with no touches. A drag starts when the optional hit check accepts its start
 * point and reports each move. On release it fires a swipe if the distance from the start exceeds
 * the threshold, classified along the axis chosen by SwipeType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Helper
{
	using Input = UnityEngine.Input;

	public class ReliableSwipeControl
	{
		/// <summary>
		/// In screen pixels and compared with a strict greater-than: a release offset of (8, 6) has
		/// length 10 and is no swipe, while (9, 6) at about 10.8 is.
		/// </summary>
		private const float swipeThreshold = 10.0f;
		
		private SwipeDirection _swipeType;

		public ReliableSwipeControl()
		{
		}
		
		public delegate void BeginDragEvent(Vector2 position);
		public delegate void DragEvent(Vector2 position, Vector2 deltaPosition);
		public delegate void EndDragEvent();
		
		public delegate bool HitCheck(Vector2 input);
		
		public SwipeDirection SwipeType
		{
			get
			{
				return _swipeType;
			}
			
			set
			{
				_swipeType = value;
			}
		}

		/// <summary>
		/// Only the component along SwipeType's axis counts; a zero component, or any other
		/// SwipeType value, gives None.
		/// </summary>
		SwipeTrigger GetSwipeTrigger(Vector2 delta)
		{
			switch (SwipeType)
			{
				case SwipeDirection.Horizontal:
				{
					if (delta.x < 0.0)
					{
						return SwipeTrigger.Right;
					}
					
					if (delta.x > 0.0)
					{
						return SwipeTrigger.Left;
					}
				}
				break;
				case SwipeDirection.Vertical:
				{
					if (delta.y < 0.0)
					{
						return SwipeTrigger.Up;
					}
					
					if (delta.y > 0.0)
					{
						return SwipeTrigger.Down;
					}
				}
				break;
			}
			
			return SwipeTrigger.None;
		}

		/// <summary>
		/// checkPosition may be null to accept all input, but the other callbacks are invoked
		/// without null checks.
		/// </summary>
		public IEnumerator SwipeInput(System.Action<SwipeTrigger> onSwipe, 
			HitCheck checkPosition,
			BeginDragEvent onBeginDrag, 
			DragEvent onDrag, 
			EndDragEvent onEndDrag)
		{
			Dictionary<int, Touch> activeTouches = new Dictionary<int, Touch>();
			Dictionary<int, Vector3> activeButtons = new Dictionary<int, Vector3>();
			Dictionary<int, Vector3> deltaButtons = new Dictionary<int, Vector3>();

			while (true)
			{
				if (Input.touches.Length > 0)
				{
					foreach (var newTouch in Input.touches)
					{
						switch (newTouch.phase)
						{
							case TouchPhase.Began:
							{
								if (checkPosition != null && !checkPosition(newTouch.position))
								{
									continue;
								}
							
								activeTouches[newTouch.fingerId] = newTouch;
							
								onBeginDrag(newTouch.position);
							}
							break;
							case TouchPhase.Moved:
							{
								if (activeTouches.ContainsKey(newTouch.fingerId))
								{
									onDrag(newTouch.position, newTouch.deltaPosition);
								}
							}
							break;
							case TouchPhase.Ended:
							{
								if (activeTouches.ContainsKey(newTouch.fingerId))
								{
									onEndDrag();
								
									Vector2 position = newTouch.position - activeTouches[newTouch.fingerId].position;;
								
									if (position.magnitude > swipeThreshold)
									{
										onSwipe(GetSwipeTrigger(position));
									}
								
									activeTouches.Remove(newTouch.fingerId);
								}
							}
							break;
						}
					}
				} 
				else // Using mouse input for all mouse buttons
				{
					for (int i = 0; i <= 2; ++i)
					{
						// Also starts a drag for a button already held but untracked, such as one
						// pressed before the coroutine ran or rejected by the hit check on an
						// earlier frame, which is thus rechecked every frame.
						if (Input.GetMouseButtonDown(i) || (Input.GetMouseButton(i) && !activeButtons.ContainsKey(i)))
						{
							if (checkPosition != null && !checkPosition(Input.mousePosition))
							{
								continue;
							}
							activeButtons[i] = Input.mousePosition;
							deltaButtons[i] = Input.mousePosition; 
							
							onBeginDrag(Input.mousePosition);
						}
						
						if (activeButtons.ContainsKey(i))
						{
							// Mouse delta is measured against the previous frame's position, so it
							// is zero on the frame the drag begins.
							Vector2 position = Input.mousePosition - deltaButtons[i];
							deltaButtons[i] = Input.mousePosition;
							onDrag(Input.mousePosition, position);
						}
						
						// Checking the held state as well ends a drag whose button-up frame was
						// missed.
						if (Input.GetMouseButtonUp(i) || !Input.GetMouseButton(i))
						{
							if (activeButtons.ContainsKey(i))
							{						
								onEndDrag();
							
								Vector2 position = Input.mousePosition - activeButtons[i];;
							
								if (position.magnitude > swipeThreshold)
								{
									onSwipe(GetSwipeTrigger(position));
								}
							
								activeButtons.Remove(i);
								deltaButtons.Remove(i);
							}
						}
					}
				}
				
				// Polls once per rendered frame.
				yield return null;
			}
		}
	}
}
