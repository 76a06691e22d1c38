/*
 * Transform helpers. DestroyChildren destroys and detaches all children. GetPositionLocalToRoot
 * sums local positions up to a given ancestor, leaving out parent rotation and scale.
 */
using UnityEngine;
using System;


public static class TransformExtensions  {

	public static void DestroyChildren(this Transform root)
	{
		int count = root.childCount;
		for (int i = (count - 1); i >= 0; i--)
		{
			GameObject child = root.GetChild(i).gameObject;
			UnityEngine.Object.Destroy(child);
		}

		// Destroy only takes effect at the end of the frame, so detaching makes childCount zero at
		// once.
		root.DetachChildren();
	}

	public static Vector3 GetPositionLocalToRoot(this Transform t,Transform rootTransform)
	{
		// Example: a child at (1,0,0) under a parent at (2,0,0) directly below the root gives
		// (3,0,0).
		if (t.parent != null && t.parent != rootTransform)
			return t.localPosition + GetPositionLocalToRoot(t.parent,rootTransform);
		else
			return t.localPosition;

	}

}
