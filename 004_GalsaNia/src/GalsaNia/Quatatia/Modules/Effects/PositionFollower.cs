/*
 * Every frame, moves the object to the target's world position scaled per axis by
 * PositionMultiplier, so a zero component pins that axis at zero; without a target the object
 * stays put.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects {
	public class PositionFollower : MonoBehaviour {

		public GameObject FollowTarget;
		public Vector3 PositionMultiplier = new Vector3(1f,1f,1f);
		
		private void Update()
	    {
			if(FollowTarget != null)
			{
				gameObject.transform.position = Vector3.Scale(FollowTarget.transform.position, PositionMultiplier);
			}
	    }
	}
}
