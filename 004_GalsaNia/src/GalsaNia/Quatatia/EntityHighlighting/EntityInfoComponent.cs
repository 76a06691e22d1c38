/*
 * Positions an info panel over a hovered entity. The world position comes from the pin provider,
 * or the origin when there is none, and scaling is on with a fixed factor of 1. KeepInBounds pulls
 * the panel back inside the root canvas, and when ShowOnScreen is false it pushes a panel that was
 * already inside off the right edge.
 */
using GalsaNia.Quatatia.Modules.Pins;
using UnityEngine;

namespace GalsaNia.Quatatia.EntityHighlighting
{
	/// <summary>
	/// UI component to show the entity information when hovering it
	/// </summary>
	public class EntityInfoComponent : MoveToGameObject
	{
		public bool ShowOnScreen = true;

		/// <summary>
		/// Provider of the position of the entity information
		/// </summary>
		public IPinProvider InfoProvider
		{
			get; set;
		}

		/// <summary>
		/// Initializes the parent behaviour and configures the UI
		/// </summary>
		protected override void OnAwake()
		{
			base.OnAwake();

			_doScale = true;
		}

		protected override float Scale
		{
			get { return 1f; }
		}

		protected override Vector3 GetWorldPosition()
		{
			if (InfoProvider == null)
			{
				return Vector3.zero;
			}

			return InfoProvider.GetPinPosition();
		}

		protected override void KeepInBounds()
		{
			// Z is set to zero so the panel stays on the canvas plane.
			Vector3 newPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
			bool hasChanged = false;
			if (transform.localPosition.x > RootCanvasRect.rect.width)
			{
				// Subtracting the scaled width and adding back half of it leaves the canvas width
				// minus half the scaled width: a 1000-wide canvas with a 200-wide panel at zoom 1
				// gives x = 900.
				newPosition.x = RootCanvasRect.rect.width - ((transform as RectTransform).rect.width * _camera.Zoom) + (((transform as RectTransform).rect.width * _camera.Zoom) / 2);
				hasChanged = true;
			}
			if (transform.localPosition.x + (transform as RectTransform).rect.width < 0)
			{
				newPosition.x = 0 + ((transform as RectTransform).rect.width * _camera.Zoom) - (((transform as RectTransform).rect.width * _camera.Zoom) / 2);
				hasChanged = true;
			}
			if (transform.localPosition.y < 0)
			{
				newPosition.y = 0 + ((transform as RectTransform).rect.height * _camera.Zoom) - (((transform as RectTransform).rect.height * _camera.Zoom) / 2);
				hasChanged = true;
			}
			if (transform.localPosition.y - (transform as RectTransform).rect.height > RootCanvasRect.rect.height)
			{
				newPosition.y = RootCanvasRect.rect.height - ((transform as RectTransform).rect.height * _camera.Zoom) + (((transform as RectTransform).rect.height * _camera.Zoom) / 2);
				hasChanged = true;
			}

			if (!hasChanged && !ShowOnScreen)
			{
				// Moves the panel past the right edge of the canvas, beyond the canvas width plus
				// its own width, scaled by zoom.
				newPosition.x = (RootCanvasRect.rect.width + (transform as RectTransform).rect.width) * _camera.Zoom;
			}
			(transform as RectTransform).anchoredPosition = newPosition;
		}
	}
}
