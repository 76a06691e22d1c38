/*
 * Places its children on a circle of Radius whose centre is chosen by childAlignment inside the
 * group's rect, spreading them over Fill degrees starting at StartOffset. Angles start pointing
 * right and run counter-clockwise unless Direction is Clockwise. minHeight reports the children's
 * stacked heights plus spacing, as computed in CalculateLayoutInputVertical.
 */
using UnityEngine.UI;
using UnityEngine;

namespace GalsaNia.Scripts.Layout
{
	public class RingLayoutGroup : LayoutGroup
	{
		public float Radius = 50;

		[Range(0.0f, 360.0f)]
		public float StartOffset;

		[Range (0.0f, 360.0f)]
		public float Fill = 360.0f;
		
		public DistributionMode Distribution;
		
		public CircleDirection Direction;

		private float heightSum;
		public float spacing;


		#region implemented abstract members of LayoutGroup

		public override float minHeight {
			get { return heightSum; }
		}

		public override float preferredHeight {
			get { return 0; }
		}

		public override float flexibleHeight {
			get { return 0; }
		}

		public override void CalculateLayoutInputVertical ()
		{
			heightSum = 0;
			foreach (var element in rectChildren)
			{
				heightSum += (element.rect.height + spacing);
			}
			// Spacing only sits between children, so the trailing spacing is removed: heights 30
			// and 30 with spacing 10 give 70.
			heightSum -= spacing;
		}

		public override void SetLayoutHorizontal ()
		{
		}


		public override void SetLayoutVertical ()
		{
			if(transform.childCount == 0) 
			{
				return;
			}		

			var x = 0f;
			var y = 0f;
			
			switch(childAlignment) 
			{
			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				x = rectTransform.rect.width/2;
				break;
			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				x = rectTransform.rect.width;
				break;
			}
			
			switch(childAlignment) 
			{
			case TextAnchor.MiddleLeft:
			case TextAnchor.MiddleCenter:
			case TextAnchor.MiddleRight:
				y = rectTransform.rect.height/2;
				break;
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
				y = rectTransform.rect.height;
				break;
			}

			var step = 0f;
			if (Distribution == DistributionMode.EvenOffset)
			{
				// One slot per child, each child in the middle of its slot: Fill 360 with four
				// children gives 45, 135, 225 and 315 degrees.
				step = (Mathf.Deg2Rad * Fill) / rectChildren.Count;
			}
			else
			{
				// The first and last children sit on the ends of the arc: Fill 180 with three
				// children gives 0, 90 and 180, while with Fill 360 the first and last overlap.
				step = (Mathf.Deg2Rad * Fill) / Mathf.Max(1, rectChildren.Count - 1);
			}

			for(int i = 0; i < rectChildren.Count; i++) 
			{
				var val = Distribution == DistributionMode.EvenOffset ? step / 2 + (step * i) : step * i;
				val += Mathf.Deg2Rad * StartOffset;

				if (Direction == CircleDirection.Clockwise)
				{
					// The negation comes after StartOffset is added, so the offset is mirrored
					// too.
					val = -val;
				}

				var rect = rectChildren[i];
				var offsetX = x + (float)(Radius * System.Math.Cos(val));
				var offsetY = y + (float)(Radius * System.Math.Sin(val));				

				// Subtracting half the rect size turns the corner-based point into an offset from
				// the middle, so MiddleCenter puts the ring's centre at (0,0).
				rect.anchoredPosition = new Vector2(offsetX - ((transform as RectTransform).rect.width / 2), offsetY - ((transform as RectTransform).rect.height / 2));
				rect.pivot= new Vector2(0.5f, 0.5f);
			}
		}

		#endregion


	}
}
