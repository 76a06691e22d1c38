/*
 * Rotates a 2D vector counterclockwise by degrees, so (1,0) rotated by 90 gives roughly (0,1).
 */
using UnityEngine;

public static class Vector2Extensions
{
	public static Vector2 Rotate(this Vector2 v, float degrees) {
		
	  float sin = Mathf.Sin( degrees * Mathf.Deg2Rad );
      float cos = Mathf.Cos( degrees * Mathf.Deg2Rad );

      float tx = v.x;
      float ty = v.y;
      v.x = (cos * tx) - (sin * ty);
      v.y = (sin * tx) + (cos * ty);
	  
	  return v;
	  
   }
}
