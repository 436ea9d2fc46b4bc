/*
 * Drives a concrete pump. An input axis turns the tower about its local y axis, and each arm entry
 * moves up or down by its own GUI event, within that arm's angle range, at 20 degrees per second.
 * Another GUI event starts or stops the concrete fill through a ConcreteSpawner. Any movement
 * during a frame keeps the hydraulic sound playing, and a frame without movement stops it.
 */
using CnControls;
using UnityEngine;

namespace Construction
{
	public class ConcretePumpController : MonoBehaviour
	{
		[Header("Transform options")]
		[SerializeField] private ArmData[] arms;
		[SerializeField] private Transform towerTransform;
		[SerializeField] private string towerRotateAxis;

		[Header("Concrete options")]
		[SerializeField] private ConcreteSpawner concreteSpawner;
		[SerializeField] private GameObject concreteFillParticle;
		[SerializeField] private string concreteFillInputTag;

		[Header("Audio")]
		[SerializeField] private AudioSource hydraulicSound;

		private const float SPEED_ROTATE = 20;
		private ManipulatorState[] states;
		private float[] currentRotates;
		private bool playHydraulicSound;
		/// <summary>
		/// Starts empty, so OnDestroy loops over nothing if Start never ran. Start then stores one
		/// delegate per arm so that the same instances can be removed later.
		/// </summary>
		private System.Action<float>[] armListeners = new System.Action<float>[0];

		private void Start()
		{
			states = new ManipulatorState[arms.Length];
			currentRotates = new float[arms.Length];
			armListeners = new System.Action<float>[arms.Length];
			for (int i = 0; i < arms.Length; i++)
			{
				// Copies the loop index so each closure keeps its own arm number instead of
				// sharing i.
				int index = i;
				armListeners[i] = (value) => ChangeState(index, value);
				GUIController.Instance.AddEventListener(arms[i].eventName, armListeners[i]);
				states[i] = ManipulatorState.Zero;
				currentRotates[i] = 0;
			}

			GUIController.Instance.AddEventListener(concreteFillInputTag, FillConcrete);
		}

		private void OnDestroy()
		{
			if (GUIController.IsAwake)
			{
				GUIController.Instance.RemoveEventListener(concreteFillInputTag, FillConcrete);
				for (int i = 0; i < armListeners.Length; i++)
					GUIController.Instance.RemoveEventListener(arms[i].eventName, armListeners[i]);
			}
		}

		private void ChangeState(int index, float value)
		{
			// Maps the input to a state with a dead zone: 0.3 gives Down, 0.7 gives Up and 0.5
			// gives Zero.
			if (value < 0.4f)
			{
				states[index] = ManipulatorState.Down;
			}
			else
				if (value > 0.6f)
			{
				states[index] = ManipulatorState.Up;
			}
			else
			{
				states[index] = ManipulatorState.Zero;
			}
		}

		private void Update()
		{
			var xaxis = CnInputManager.GetAxis(towerRotateAxis);
			if (xaxis != 0)
            {
				var stepRotation = towerTransform.localEulerAngles;
                stepRotation.y += SPEED_ROTATE * xaxis * Time.deltaTime;
                towerTransform.localEulerAngles = stepRotation;
				playHydraulicSound = true;
            }

			for (int i = 0; i < states.Length; i++)
			{
				switch (states[i])
				{
					case ManipulatorState.Up:
						ArmRotate(SPEED_ROTATE, arms[i].arm, arms[i].minAngle, arms[i].maxAngle, ref currentRotates[i]);
						break;
					case ManipulatorState.Down:
						ArmRotate(-SPEED_ROTATE, arms[i].arm, arms[i].minAngle, arms[i].maxAngle, ref currentRotates[i]);
						break;
				}
			}

			HydraulicSound(playHydraulicSound);
		}

		private void ArmRotate(float factor, Transform armTransform, float minAngle, float maxAngle, ref float currentAngle)
		{
			// The limit is checked before the step, so an arm can pass it by one frame's step. For
			// example, at 29.9 with a max of 30 and a 0.02 s frame, it ends at 30.3.
			if ((factor > 0.0001f && currentAngle < maxAngle) || (factor < -0.0001f && currentAngle > minAngle))
			{
				var angle = factor * Time.deltaTime;
				currentAngle += angle;

				var quatRotateArm = Quaternion.AngleAxis(angle, Vector3.right);
				armTransform.localRotation = armTransform.localRotation * quatRotateArm;
				playHydraulicSound = true;
			}
		}

		private void HydraulicSound(bool enable)
		{
			if (enable)
			{
				if (!hydraulicSound.isPlaying)
				{
					hydraulicSound.Play();
				}
			}
			else
			{
				hydraulicSound.Stop();
			}

			// Resets the flag, so the next frame plays the sound only if something moves again.
			playHydraulicSound = false;
		}

		public void FillConcrete(float value)
		{
			if (value > 0.5f)
			{
				Debug.Log("Start fill");
				concreteSpawner.StartConcreteFill();
				concreteFillParticle.SetActive(true);
			}
			else
			{
				Debug.Log("End fill");
				concreteFillParticle.SetActive(false);
				concreteSpawner.EndConcreteFill();
			}
		}
	}
}
