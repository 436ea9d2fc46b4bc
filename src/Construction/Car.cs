/*
 * Holds a spawned car's type, content storage and floor point, and relays drive-mode changes to
 * whatever callback was registered through SetChangeModeFunc. UpHandbreak starts a coroutine that
 * waits one frame, presses the handbrake control of the car's RCCCarControllerV2, holds it for two
 * seconds and releases it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
	public class Car : MonoBehaviour
	{
		[SerializeField] private CarType carType;
		[SerializeField] private VisualContentStorage carContentStorage;
		[SerializeField] private Transform floorTransform;
		[SerializeField] private Action<DrivingMode> onChangeMode;

		public CarType Type => carType;
		public VisualContentStorage ContentStorage => carContentStorage;
		public Transform FloorTransform => floorTransform;

		public void UpHandbreak()
		{
			StartCoroutine(UpHandbreakStart());
		}
		private IEnumerator UpHandbreakStart()
		{
			
			var carControl = GetComponent<RCCCarControllerV2>();

			yield return null;

			if (carControl)
			{
				carControl.handbrakeUI.SimpulatePressKey();
			}

			yield return new WaitForSeconds(2.0f);

			if (carControl)
			{
				carControl.handbrakeUI.SimpulateReleaseKey();
			}
		}

		public void SetChangeModeFunc(Action<DrivingMode> onChangeMode)
		{
			this.onChangeMode = onChangeMode;
		}

		public void ClearChangeModeFunc()
		{
			onChangeMode = null;
		}

		public void ChangeDriveMode(DrivingMode mode)
		{
			// Does nothing when no callback is set or after ClearChangeModeFunc.
			onChangeMode?.Invoke(mode);
		}
	}
}
