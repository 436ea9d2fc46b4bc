/*
 * A trigger-volume waypoint that calls a registered callback when an object with the given tag
 * enters. It remembers that object so the callback fires once until the same object leaves.
 * navLinks lists the neighbours used to build the navigation graph.
 */
using System;
using UnityEngine;

namespace Construction
{
	public class NavPoint : MonoBehaviour
	{
		public NavPoint[] navLinks;

		private Action<NavPoint> onPlayerReached;
		private string playerTag;
		
		private GameObject currentPlayer;
		
		public void SetPlayerReachedFunction(Action<NavPoint> playerReachedFunc, string playerTag)
		{
			onPlayerReached = playerReachedFunc;
			this.playerTag = playerTag;
		}

		public void ClearReachedFunction()
		{
			onPlayerReached = null;
		}

		void OnTriggerEnter(Collider collider)
		{
			var otherObj = collider.gameObject;

			// Fires only for a body with the tag passed to SetPlayerReachedFunction, and only once
			// while it stays inside.
			if (onPlayerReached != null && currentPlayer == null && otherObj.CompareTag(playerTag))
			{
				onPlayerReached(this);
				currentPlayer = collider.gameObject;
			}
			
		}

		void OnTriggerExit(Collider collider)
		{
			var otherObj = collider.gameObject;

			// Only the remembered object clears the latch; other objects leaving are ignored.
			if (currentPlayer == otherObj)
			{
				currentPlayer = null;
			}
		}
		
	}
}
