/*
 * A task that registers itself with each non-null welding zone on start and unregisters on finish.
 * Each OnWeldingZone call advances one step, and the last step is delayed by one second.
 */
using UnityEngine;

namespace  Construction
{
	public class TaskWelding : Task, IWeldingZone
	{
		[SerializeField] private WeldingZone[] weldingZone;

		protected override void OnStart()
		{
			foreach (var zone in weldingZone)
			{
				if (zone != null)
				{
					zone.SetWeldingAction(this);
				}
			}
		}

		protected override void OnFinish()
		{
			foreach (var zone in weldingZone)
			{
				if (zone != null)
				{
					zone.ClearWeldingAction(this);
				}
			}
		}

		public void OnWeldingZone()
		{
			if (IsLastStep())
			{
				Invoke("NextStep", 1.0f);
			}
			else
			{
				NextStep();
			}
		}
	}
}
