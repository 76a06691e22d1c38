/*
 * Lays its children out in one row, aligned left, centre or right by childAlignment. A row of
 * three or more bends into a V whose middle items sit lowest. Alignment offsets use the first
 * child's size and spacing uses each child's own size, and the group reports zero height to its
 * parent layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Scripts.Layout
{
	public class ContextMenuLayoutGroup : LayoutGroup
	{
		public float HorizontalSpace = 20;
		public float VerticalSpace = 20;

		public override float minHeight
		{
			get
			{
				return 0;
			}
		}

		public override float preferredHeight
		{
			get
			{
				return 0;
			}
		}

		public override float flexibleHeight
		{
			get
			{
				return 0;
			}
		}

		public override void CalculateLayoutInputVertical()
		{

		}

		public override void SetLayoutHorizontal()
		{

		}

		public override void SetLayoutVertical()
		{
			if (transform.childCount == 0 || rectChildren.Count == 0)
			{
				return;
			}

			var midStep = rectChildren.Count / 2f;

			var y = 0f;
			var x = 0f;

			switch (childAlignment)
			{
				case TextAnchor.UpperCenter:
				case TextAnchor.MiddleCenter:
				case TextAnchor.LowerCenter:
					// When centred, offsetX works out to (i - (n-1)/2) * (width +
					// HorizontalSpace): three 80-wide children with spacing 20 get -100, 0 and
					// 100.
					x = (rectChildren[0].rect.width + HorizontalSpace) / 2f;
					break;
				case TextAnchor.UpperRight:
				case TextAnchor.MiddleRight:
				case TextAnchor.LowerRight:
					x = rectChildren[0].rect.width + HorizontalSpace;
					break;
			}

			switch (childAlignment)
			{
				case TextAnchor.MiddleLeft:
				case TextAnchor.MiddleCenter:
				case TextAnchor.MiddleRight:
					y = (rectChildren[0].rect.height + VerticalSpace) / 2f;
					break;
				case TextAnchor.UpperLeft:
				case TextAnchor.UpperCenter:
				case TextAnchor.UpperRight:
					y = rectChildren[0].rect.height + VerticalSpace;
					break;
			}

			// One or two children form no V, so the row simply drops one step below the alignment
			// height.
			if (rectChildren.Count <= 2)
			{
				y -= rectChildren[0].rect.height + VerticalSpace;
			}
			
			for (var i = 0; i < rectChildren.Count; i++)
			{
				var child = rectChildren[i];
				var offsetX = i * (child.rect.width + HorizontalSpace) - (x * (rectChildren.Count - 1));
				var offsetY = y;

				// Each offsetY is taken before y moves: for five children midStep is 2.5 and the
				// offsets run 0, -1, -2, -1, 0 steps.
				if (rectChildren.Count > 2)
				{
					if (i + 1 < midStep)
					{
						y -= child.rect.height + VerticalSpace;
					}
					else if (i + 1 > midStep)
					{
						y += child.rect.height + VerticalSpace;
					}
				}

				child.anchoredPosition = new Vector2(offsetX, offsetY);
				child.pivot = new Vector2(0.5f, 0.5f);
			}
		}
	}
}
