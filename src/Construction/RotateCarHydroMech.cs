/*
 * Turns this object so the line between the joint points keeps, in its local space, the direction
 * it had at Start. A 10-degree swing of that line is applied in one frame, after which the
 * correction is identity.
 */
using UnityEngine;

namespace Construction
{
	public class RotateCarHydroMech : MonoBehaviour
	{
		[SerializeField] private Transform jointPointSource;
		[SerializeField] private Transform jointPointDestination;
		private Vector3 startDirect;

		private void Start()
		{
			var unscaledDirect = jointPointDestination.position - jointPointSource.position;
			var scaledDirect = transform.InverseTransformDirection(unscaledDirect);

			startDirect = scaledDirect;
		}

		private void Update()
		{
			var unscaledDirect = jointPointDestination.position - jointPointSource.position;
			var scaledDirect = transform.InverseTransformDirection(unscaledDirect);

			var directRotate = Quaternion.FromToRotation(startDirect, scaledDirect);

			transform.localRotation = transform.localRotation * directRotate;
		}
	}
}
