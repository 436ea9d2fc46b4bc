using UnityEngine;

namespace Construction
{
	public class ConcreteSpawner : MonoBehaviour
	{
		private ConcreteFillZone nearZone;

		private void OnTriggerEnter(Collider collider)
		{
			var zone = collider.gameObject.GetComponent<ConcreteFillZone>();
			// Keeps the first zone entered. Other zones are ignored until that one is left or hidden
			// (a filled zone hides itself and is never left).
			if (zone != null && (nearZone == null || !nearZone.gameObject.activeInHierarchy))
			{
				Debug.Log("Found concrete zone!");
				nearZone = zone;
			}
		}

		private void OnTriggerExit(Collider collider)
		{
			var zone = collider.gameObject.GetComponent<ConcreteFillZone>();
			if (zone != null && zone == nearZone)
			{
				nearZone = null;
				Debug.Log("Lost concrete zone!");
			}
		}

		/// <summary>
		/// Does nothing while no zone is near.
		/// </summary>
		public void StartConcreteFill()
		{
			if (nearZone != null)
				nearZone.StartFilling();
		}

		public void EndConcreteFill()
		{
			if (nearZone != null)
				nearZone.EndFilling();
		}
	}
}
