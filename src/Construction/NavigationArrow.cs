/*
 * Each frame, turns the arrow toward the target's position projected on the ground. First its up
 * is snapped to world up, then it yaws toward the target at up to 80 degrees per second, and a
 * 10-degree tilt about its local X axis is applied.
 */
using UnityEngine;

namespace Construction
{
	public class NavigationArrow : MonoBehaviour
	{
		private Transform currentTarget;
		
		public void UpdateTarget(Transform newTarget)
		{
			currentTarget = newTarget;
		}

		void Update()
		{
			if (currentTarget != null)
			{
				Quaternion rotation = Quaternion.FromToRotation(transform.up, Vector3.up);
				transform.rotation = rotation * transform.rotation;

				Vector3 projectedOnGround = Vector3.ProjectOnPlane(currentTarget.transform.position - transform.position, Vector3.up);
				projectedOnGround.Normalize();

				Quaternion rotationToTarget = Quaternion.FromToRotation(transform.forward, projectedOnGround) * transform.rotation;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, rotationToTarget, Time.deltaTime * 80.0f);
				transform.rotation *= Quaternion.AngleAxis(-10.0f, Vector3.right);
			}
		}
	}
}
