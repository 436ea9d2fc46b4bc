/*
 * Star rating widget: stars start transparent, and a click lights the stars up to the clicked
 * index and broadcasts that index through a static event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE
{
	public class StarsManager : MonoBehaviour
	{
		public GameObject[] stars;

		public static event StarsManager.OnNewratingEventHandler onNewratingEvent;

		private void Awake()
		{
			for (int i = 0; i < this.stars.Length; i++)
			{
				this.SetColorAlpha(this.stars[i], 0f);
			}
		}

		/// <summary>
		/// index is zero-based and below stars.Length; stars 0..index are lit and the rest cleared.
		/// </summary>
		public void OnClicked(int index)
		{
			for (int i = 0; i <= index; i++)
			{
				this.SetColorAlpha(this.stars[i], 1f);
			}
			for (int j = index + 1; j < this.stars.Length; j++)
			{
				this.SetColorAlpha(this.stars[j], 0f);
			}
			// The static event is null when nothing subscribes; handlers get the zero-based index,
			// so the third star sends 2.
			if (StarsManager.onNewratingEvent != null)
			{
				StarsManager.onNewratingEvent(index);
			}
		}

		private void SetColorAlpha(GameObject obj, float alpha)
		{
			// Color is a struct, so the copy is changed and then assigned back.
			Color color = obj.GetComponent<Image>().color;
			color.a = alpha;
			obj.GetComponent<Image>().color = color;
		}

		public delegate void OnNewratingEventHandler(int index);
	}
}
