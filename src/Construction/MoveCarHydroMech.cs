using UnityEngine;

namespace Construction
{
	public class MoveCarHydroMech : MonoBehaviour
	{
		[SerializeField] private Transform jointPointSource;
		[SerializeField] private Transform jointPointDestination;
		private Vector3 startPosition;
		private float startDistance;

		/// <summary>
		/// Records the joint distance measured in this object's local space, so scale is taken into
		/// account, together with the starting local position.
		/// </summary>
		private void Start()
		{
			var unscaledDirect = jointPointDestination.position - jointPointSource.position;
			var scaledDirect = transform.InverseTransformDirection(unscaledDirect);

			startDistance = scaledDirect.magnitude;
			startPosition = transform.localPosition;
		}

		private void Update()
        {
			var unscaledDirect = jointPointDestination.position - jointPointSource.position;
			var scaledDirect = transform.InverseTransformDirection(unscaledDirect);

			var distance = scaledDirect.magnitude;
			scaledDirect.Normalize();

			// Shifts along the joint direction, turned into the parent's space, by the change in
			// distance. Joints 2 apart at start and 2.5 now give a 0.5 shift from the start position.
			transform.localPosition = startPosition + transform.localRotation * scaledDirect * (distance - startDistance);
		}

	}
}
