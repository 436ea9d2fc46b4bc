/*
 * Button handler that hides the rate-us windows through the shared manager.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
	public class ButtonClose : MonoBehaviour
	{
		public void OnClickedClose()
		{
			RateUsManager.HideRateUsWindows();
		}
	}
}
