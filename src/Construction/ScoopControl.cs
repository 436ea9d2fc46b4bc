/*
 * Base scoop that loads content it touches and dumps it into an unloading zone, with the decisions
 * left to overrides. CheckForReceiveContent and CheckForGiveContent both return false here, so
 * this class alone never moves anything. Update tries loading only while empty and dumping only
 * while loaded, and OnReceive and OnEmpty let subclasses react.
 */
using UnityEngine;

namespace Construction
{
	public class ScoopControl : MonoBehaviour
	{
		private Content nearContent;
		private UnloadingContentZone nearZone;
		private VisualContentStorage contentStorage;

		private void Awake()
		{
			contentStorage = GetComponent<VisualContentStorage>();
		}

		private void OnTriggerEnter(Collider collider)
		{
			var content = collider.gameObject.GetComponent<Content>();
			if (content != null)
			{
				nearContent = content;
			}

			var zone = collider.gameObject.GetComponent<UnloadingContentZone>();
			if (zone != null)
			{
				nearZone = zone;
			}
		}

		private void OnTriggerExit(Collider collider)
		{
			var content = collider.gameObject.GetComponent<Content>();
			if (content != null && nearContent == content)
			{
				nearContent = null;
			}

			var zone = collider.gameObject.GetComponent<UnloadingContentZone>();
			if (zone != null && nearZone == zone)
			{
				nearZone = null;
			}
		}

		private void Update()
		{
			if (nearContent != null || contentStorage.CurrentContent != null)
			{
				// With the storage empty, the outer test guarantees that nearContent is set here.
				if (CheckForReceiveContent() && contentStorage.CurrentContent == null)
				{
					ReceiveContent(nearContent);
				}
				else
				if (CheckForGiveContent() && contentStorage.CurrentContent != null)
				{
					GiveContent();
				}
			}
		}

		private void ReceiveContent(Content content)
		{
			contentStorage.Init(content.Type);

			if (contentStorage.CurrentContent != null)
			{
				contentStorage.CurrentContent.Receive();

				OnReceive();
			}

			content.Consume();
			// Terrain content also deforms the terrain at the scoop's position.
			if (content.IsTerrain)
			{
				if (TerrainDeformer.Instance != null)
				{
					TerrainDeformer.Instance.DestroyTerrain(transform.position, 10);
				}
			}
			if (content.IsConsumed)
			{
				// Runs the exit handler on the consumed content so nearContent is cleared and that
				// content is not scooped again.
				OnTriggerExit(content.gameObject.GetComponent<Collider>());
			}
		}

		private void GiveContent()
		{
			if (nearZone != null)
			{
				nearZone.ReceiveContent(contentStorage.CurrentContent.Type);
				
				// OnEmpty runs before Clear, so overrides still see the held content.
				OnEmpty();

				contentStorage.Clear();	
			}
		}

		protected virtual bool CheckForReceiveContent()
		{
			return false;
		}

		protected virtual bool CheckForGiveContent()
		{
			return false;
		}

		protected virtual void OnReceive()
		{
		}

		protected virtual void OnEmpty()
		{
		}
	}
}
