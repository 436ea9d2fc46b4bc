using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GM.Localization
{
    /// <summary>
    /// Texts by key, read from the localization table that ships with the game. A key the table
    /// lacks comes back as itself.
    /// </summary>
    public class LocalizationService : MonoSingleton<LocalizationService>
    {
        private const string TABLE_NAME = "localization.json";

        private Dictionary<string, string> texts;

        public string GetTextByKey(string key)
        {
            if (texts == null)
            {
                using (var stream = typeof(LocalizationService).Assembly.GetManifestResourceStream(TABLE_NAME))
                using (var reader = new StreamReader(stream))
                {
                    texts = JsonSerializer.Deserialize<Dictionary<string, string>>(reader.ReadToEnd());
                }
            }

            if (key != null && texts.TryGetValue(key, out var text))
            {
                return text;
            }

            return key;
        }
    }
}
