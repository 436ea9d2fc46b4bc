/*
 * Button handler that opens the rate-us link through the shared manager.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
	public class ButtonRateUs : MonoBehaviour
	{
		public void OnClikedRateUs()
		{
			RateUsManager.OpenRateUsURL();
		}
	}
}
