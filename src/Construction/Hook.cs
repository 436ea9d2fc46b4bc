/*
 * Acts as a hook. Touching catchable content while empty loads its type into the
 * VisualContentStorage and consumes the source. Touching an UnloadingContentZone while loaded
 * delivers that type once and clears the hook.
 */
using UnityEngine;

namespace Construction
{
	public class Hook : MonoBehaviour
	{
		[SerializeField] private Transform anchorTransform;
		private VisualContentStorage contentStorage;

		private void Awake()
		{
			contentStorage = GetComponent<VisualContentStorage>();
		}

		private void OnTriggerEnter(Collider collider)
		{
			var content = collider.gameObject.GetComponent<Content>();
			// Holds one content at a time, so a loaded hook ignores further content.
			if (content != null && content.CanCatch && contentStorage.CurrentContent == null)
			{
				contentStorage.Init(content.Type);
				if (contentStorage.CurrentContent != null)
				{
					contentStorage.CurrentContent.Receive();
				}

				content.Consume();
			}

			var zoneForUnloading = collider.gameObject.GetComponent<UnloadingContentZone>();
			if (zoneForUnloading != null && contentStorage.CurrentContent != null)
			{
				zoneForUnloading.ReceiveContent(contentStorage.CurrentContent.Type);
				contentStorage.Clear();
			}
		}
	}
}
