/*
 * Slides the object along its forward axis while a named input axis is held above 0.6, clamping
 * the accumulated offset to ±1000 from the starting local position. Particles run only while
 * moving. The move sound is started or stopped only when the moving state changes, tracked through
 * a cached flag.
 */
using UnityEngine;

namespace Construction
{
	public class BallastRegulatingControll : MonoBehaviour
	{
		[SerializeField] private string MoveEventTag;
		[SerializeField] private float speed;
		[SerializeField] private ParticleSystem[] particles;
		[SerializeField] private AudioSource audioMove;
		
		private bool isSound;
		private bool currentSoundState;
		public float currentOffset;

		private Vector3 startPos;
		private float minLocationOffset = -1000.0f;
		private float maxLocationOffset = 1000.0f;

		void Start()
		{
			startPos = transform.localPosition;

			currentSoundState = false;
			MoveSound(false);
		}

		void Update()
		{
			var moveAxis = CnControls.CnInputManager.GetAxis(MoveEventTag);

			isSound = false;
			if (moveAxis > 0.6f)
			{
				Effect(true);

				// The offset grows by axis × speed × frame time; e.g. axis 1, speed 2 and 0.5 s
				// add 1.0. Axis values at or below 0.6 leave it unchanged.
				currentOffset = Mathf.Min(Mathf.Max(currentOffset + moveAxis * speed * Time.deltaTime, minLocationOffset),
					maxLocationOffset);
				var newPos = startPos + (transform.forward * currentOffset);
				transform.localPosition = newPos;

				isSound = true;
			}
			else
			{
				Effect(false);
			}
			
			if(currentSoundState != isSound)
			{
				MoveSound(isSound);
				currentSoundState = isSound;
			}

		}

		void Effect(bool active)
		{
			foreach (var particle in particles)
			{
				if (active)
				{
					particle.gameObject.SetActive(true);
					particle.Play();
				}
				else
				{
					particle.gameObject.SetActive(false);
					particle.Stop();
				}
			}
		}

		void MoveSound(bool enable)
		{
			if (enable)
			{
				audioMove.Play();
			}
			else
			{
				audioMove.Stop();
			}
		}
	}
}
