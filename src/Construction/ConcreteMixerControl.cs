/*
 * Binds the GUI event named by concreteFillInputTag to a ConcreteSpawner. Values above 0.5 start
 * filling and show the fill particles, and other values hide them and stop filling. It also spins
 * the tube about its local z axis at 20 degrees per second.
 */
using UnityEngine;

namespace Construction
{
	public class ConcreteMixerControl : MonoBehaviour
	{
		[SerializeField] private string concreteFillInputTag;
		[SerializeField] private ConcreteSpawner spawner;
		[SerializeField] private GameObject concreteFillParticle;
		[SerializeField] private Transform tube;

		private void Start()
		{
			GUIController.Instance.AddEventListener(concreteFillInputTag, FillConcrete);
		}

		private void OnDestroy()
		{
			if (GUIController.IsAwake)
				GUIController.Instance.RemoveEventListener(concreteFillInputTag, FillConcrete);
		}

		private void Update()
        {
			if (tube != null)
			{
				tube.Rotate(0, 0, 20 * Time.deltaTime);
			}
		}

		public void FillConcrete(float value)
		{
			if (value > 0.5f)
			{
				Debug.Log("Start fill");
				spawner.StartConcreteFill();
				concreteFillParticle.SetActive(true);
			}
			else
			{
				Debug.Log("End fill");
				concreteFillParticle.SetActive(false);
				spawner.EndConcreteFill();
			}
		}
	}
}
