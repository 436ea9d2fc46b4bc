/*
 * Turns a vehicle's work arm from a GUI control value and lays an asphalt strip while the arm is
 * at its end angle. Update steps the arm according to the state set by the GUI event, spawns
 * asphalt on reaching 5 degrees and stretches it by the distance driven. Placement also toggles
 * flags on the car controller and the placer.
 */
using System;
using UnityEngine;

namespace Construction
{
	public class AsphaltPaverControl : MonoBehaviour
	{
		[SerializeField]
		private Transform workArm;

		[SerializeField]
		private string armEventTag;

		[SerializeField]
		private GameObject asphaltPrefab;

		[SerializeField]
		private PlacerMech asphaltPlacer;

		[SerializeField]
		private AudioSource hydraulicSound;

		private const float SPEED_ARM_ROTATE = 2f;

		private const float ARM_MAX_ANGLE = 5f;

		private const float ARM_MIN_ANGLE = 0f;

		private float currentArmRotate;

		private bool playHydraulicSound;

		private bool isAsphaltPlace;

		private ManipulatorState armState = ManipulatorState.Zero;

		private RCCCarControllerV2 rccCarControl;

		private GameObject currentAsphalt;

		private Vector3 startAsphaltPos;

		private void Start()
		{
			Singleton<GUIController>.Instance.AddEventListener(this.armEventTag, this.ArmChangeState);
			this.rccCarControl = GetComponent<RCCCarControllerV2>();
		}

		/// <summary>
		/// Value runs 0 to 1 with a dead band, e.g. 0.3 gives Down, 0.5 gives Zero and 0.7 gives
		/// Up.
		/// </summary>
		private void ArmChangeState(float value)
		{
			if (value < 0.4f)
			{
				this.armState = ManipulatorState.Down;
			}
			else if (value > 0.6f)
			{
				this.armState = ManipulatorState.Up;
			}
			else
			{
				this.armState = ManipulatorState.Zero;
			}
		}

		private void Update()
		{
			if (this.armState == ManipulatorState.Zero)
			{
				this.ArmRotate(-SPEED_ARM_ROTATE, this.workArm, ARM_MIN_ANGLE, ARM_MAX_ANGLE, ref this.currentArmRotate);
			}
			else if (this.armState == ManipulatorState.Down)
			{
				this.ArmRotate(SPEED_ARM_ROTATE, this.workArm, ARM_MIN_ANGLE, ARM_MAX_ANGLE, ref this.currentArmRotate);
			}
			// Start and stop thresholds differ so placing does not flicker: it begins within 0.1
			// of 5 degrees and ends only once the angle falls below 3.5.
			if (!this.isAsphaltPlace && Mathf.Abs(this.currentArmRotate - ARM_MAX_ANGLE) < 0.1f)
			{
				this.isAsphaltPlace = true;
				this.StartAsphaltPlace();
				Debug.Log("isAsphaltPlace = true");
			}
			else if (this.isAsphaltPlace && Mathf.Abs(this.currentArmRotate - ARM_MAX_ANGLE) > 1.5f)
			{
				this.isAsphaltPlace = false;
				this.StopAsphaltPlace();
				Debug.Log("isAsphaltPlace = false");
			}
			if (this.currentAsphalt != null)
			{
				Vector3 localScale = this.currentAsphalt.transform.localScale;
				// Strip length follows straight-line distance from the start point, e.g. 25 units
				// driven gives a z scale of 2.5.
				localScale.z = Vector3.Distance(transform.position, this.startAsphaltPos) / 10f;
				this.currentAsphalt.transform.localScale = localScale;
			}
			this.HydraulicSound(this.playHydraulicSound);
		}

		private void ArmRotate(float factor, Transform armTransform, float minAngle, float maxAngle, ref float currentAngle)
		{
			// The bound is checked before stepping, so one frame can overshoot, e.g. 4.99 plus 2 ×
			// 0.02 gives 5.03.
			if ((factor > 0.0001f && currentAngle < maxAngle) || (factor < -0.0001f && currentAngle > minAngle))
			{
				float angle = factor * Time.deltaTime;
				currentAngle += angle;
				Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.right);
				armTransform.localRotation *= rotation;
				this.playHydraulicSound = true;
			}
		}

		private void HydraulicSound(bool enable)
		{
			if (enable)
			{
				if (!this.hydraulicSound.isPlaying)
				{
					this.hydraulicSound.Play();
				}
			}
			else
			{
				this.hydraulicSound.Stop();
			}
			// Reset every frame, so the sound stops on the first frame in which ArmRotate does not
			// move the arm.
			this.playHydraulicSound = false;
		}

		private void StartAsphaltPlace()
		{
			this.rccCarControl.excavatorRotateDisable = true;
			this.currentAsphalt = UnityEngine.Object.Instantiate<GameObject>(this.asphaltPrefab);
			// Parenting without keeping world pose places the prefab relative to the paver;
			// unparenting keeps that pose, so the strip stays put as the vehicle moves.
			this.currentAsphalt.transform.SetParent(gameObject.transform, false);
			this.currentAsphalt.transform.SetParent(null, true);
			this.startAsphaltPos = transform.position;
			if (this.asphaltPlacer != null)
			{
				this.asphaltPlacer.IsPlacing = true;
			}
		}

		private void StopAsphaltPlace()
		{
			// The strip is not destroyed; dropping the reference only freezes its length.
			this.currentAsphalt = null;
			this.rccCarControl.excavatorRotateDisable = false;
			if (this.asphaltPlacer != null)
			{
				this.asphaltPlacer.IsPlacing = false;
			}
		}
	}
}
