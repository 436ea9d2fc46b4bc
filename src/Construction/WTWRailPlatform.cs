/*
 * A ScoopControl variant that never receives content and always gives it.
 */
using UnityEngine;

namespace Construction
{
	public class WTWRailPlatform : ScoopControl
	{ 
		protected override bool CheckForReceiveContent()
		{
			return false;
		}

		protected override bool CheckForGiveContent()
		{
			return true;
		}
	}
}
