using System.IO;
using System.Text.Json;
using UnityEngine;

namespace TalroDor.VSRATE
{
	/// <summary>
	/// The rate-us window's actions; the store page and the mail address come from the rate-us
	/// settings that ship with the game.
	/// </summary>
	public static class RateUsManager
	{
		private class Settings
		{
			public string storeUrl { get; set; }
			public string email { get; set; }
		}

		private static Settings settings;

		private static Settings Current
		{
			get
			{
				if (settings == null)
				{
					using (var stream = typeof(RateUsManager).Assembly.GetManifestResourceStream("rateus.json"))
					using (var reader = new StreamReader(stream))
					{
						settings = JsonSerializer.Deserialize<Settings>(reader.ReadToEnd());
					}
				}

				return settings;
			}
		}

		/// <summary>
		/// The window is the object that holds the stars.
		/// </summary>
		public static void HideRateUsWindows()
		{
			var window = Object.FindObjectOfType<StarsManager>();
			if (window != null)
			{
				window.gameObject.SetActive(false);
			}
		}

		public static void OpenRateUsURL()
		{
			Application.OpenURL(Current.storeUrl);
		}

		public static void SendEmail()
		{
			Application.OpenURL("mailto:" + Current.email);
		}
	}
}
