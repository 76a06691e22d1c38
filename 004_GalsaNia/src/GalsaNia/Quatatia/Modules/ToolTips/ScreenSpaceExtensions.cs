using UnityEngine;

namespace GalsaNia.Quatatia.Modules.ToolTips
{
	/// <summary>
	/// Conversions from UI elements and canvas units into screen pixels, the space in which
	/// tooltip positions are handed to the ToolTipManager.
	/// </summary>
	public static class ScreenSpaceExtensions
	{
		/// <summary>
		/// Screen pixel position of the element's pivot. On an overlay canvas the world position
		/// already is in pixels; a canvas drawn by a camera is projected through that camera.
		/// </summary>
		public static Vector2 ToScreenPoint(this RectTransform rectTransform)
		{
			Vector3 position = rectTransform.position;
			var canvas = rectTransform.GetComponentInParent<Canvas>();
			if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay && canvas.worldCamera != null)
			{
				position = canvas.worldCamera.WorldToScreenPoint(position);
			}
			return new Vector2(position.x, position.y);
		}

		/// <summary>
		/// Turns reference units of the named canvas into screen pixels, the inverse of the
		/// ToolTipManager's pixel to canvas conversion: 50 units on a 1280 wide canvas shown on a
		/// 1920 px wide screen give 75 px. Without that canvas, or before it has a size, the value
		/// is used as pixels unchanged.
		/// </summary>
		public static Vector2 ScaledToScreen(this Vector2 value, string canvasName)
		{
			var canvas = GameObject.Find(canvasName);
			var canvasRect = canvas != null ? canvas.GetComponent<RectTransform>() : null;
			if (canvasRect == null || canvasRect.sizeDelta.x == 0 || canvasRect.sizeDelta.y == 0)
			{
				return value;
			}
			return new Vector2(value.x * (Screen.width / canvasRect.sizeDelta.x),
				value.y * (Screen.height / canvasRect.sizeDelta.y));
		}
	}
}
