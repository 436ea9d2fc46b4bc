/*
 * Pushes the rigidbody along negative world X with a fixed force each frame while a named input
 * axis exceeds 0.01, and reports Check or None to a state callback every frame. Awake installs a
 * default callback that records the state and plays or stops the boring particles;
 * SetChangeStateCallback replaces it. The boring sound is toggled only when the pressed state
 * changes.
 */
using UnityEngine;

namespace Construction
{
	[RequireComponent(typeof(Rigidbody))]
	public class BoringMachineControl : MonoBehaviour
	{
		private const float PowerBoring = 2.0f;

		private CheckState state;
		private System.Action<CheckState> onChangeState;

        #region variables
        [SerializeField] private Transform digger;
		[SerializeField] private ParticleSystem[] particlesBoring;
		[SerializeField] private AudioSource audioBoring;
		[SerializeField] private string BoringMachineRotateAxis;
        #endregion

        private bool isDig;
        private Rigidbody rigidBody;

		private bool isBoringSound;
		private bool currentBoringState;
		
		private CheckState boringState = CheckState.None;

		private void Awake()
		{
			currentBoringState = false;
			// Stops the sound at startup so it matches the cached false state.
			BoringSound(false);
            rigidBody = GetComponent<Rigidbody>();

            SetChangeStateCallback((state) =>
			                       {
				                       boringState = state;
				                       

				                       if (boringState == CheckState.Check)
				                       {
					                       foreach (var particle in particlesBoring)
					                       {
						                       particle.Play();
					                       }
				                       }
				                       else
				                       {
					                       foreach (var particle in particlesBoring)
					                       {
						                       particle.Stop();
					                       }
				                       }
			                       });

		}

		public void SetChangeStateCallback(System.Action<CheckState> onChangeState)
		{
			this.onChangeState = onChangeState;
		}

		

		void Update()
		{
            float axis = CnControls.CnInputManager.GetAxis(BoringMachineRotateAxis);
            isBoringSound = false;
			if (axis > 0.01f)
			{
				state = CheckState.Check;
				// Uses the default force mode, so the push is reapplied for as long as the axis
				// stays held.
				rigidBody.AddForce(-PowerBoring, 0, 0);
				isBoringSound = true;
			}
			else
			{
				state = CheckState.None;
			}

			// The callback runs every frame even when the state is unchanged, so the default one
			// calls Play or Stop on the particles each frame.
			if (onChangeState != null)
			{
				onChangeState(state);
			}
			
			if(currentBoringState != isBoringSound)
			{
				BoringSound(isBoringSound);
				currentBoringState = isBoringSound;
			}
			
		}

		void BoringSound(bool enable)
		{
			if(enable)
			{
				audioBoring.Play();
			}
			else
			{	
				audioBoring.Stop();


			}
		}
    }
}
