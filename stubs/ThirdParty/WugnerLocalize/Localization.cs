// Stand-in for the Wugner.Localize asset: entries come from the vocabulary text asset
// Resources/Localization/Vocabulary (one "key = content" a line).
using System.Collections.Generic;
using UnityEngine;

namespace Wugner.Localize
{
    public class RuntimeVocabularyEntry
    {
        public string Id;
        public string Content;
    }

    public static class Localization
    {
        static Dictionary<string, RuntimeVocabularyEntry> entries;

        static void Read()
        {
            entries = new Dictionary<string, RuntimeVocabularyEntry>();
            var asset = Resources.Load<TextAsset>("Localization/Vocabulary");
            if (asset == null) return;
            foreach (var line in asset.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.TrimStart().StartsWith("#")) continue;
                var id = line.Substring(0, eq).Trim();
                entries[id] = new RuntimeVocabularyEntry { Id = id, Content = line.Substring(eq + 1).Trim() };
            }
        }

        public static RuntimeVocabularyEntry GetEntry(string id)
        {
            if (entries == null) Read();
            if (id != null && entries.TryGetValue(id, out var entry)) return entry;
            Debug.LogWarning("Localization entry not found: " + id);
            return new RuntimeVocabularyEntry { Id = id, Content = id };
        }
    }
}
