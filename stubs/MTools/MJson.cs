// Stand-in for MTools (the maker's helper library): MJson, loading a JSON settings file into
// MDictionary/MArray/MObject (System.Text.Json). Strings and numbers become MObjects holding
// their text (numbers as written, e.g. "1.5"), true/false become "true"/"false", null an empty
// MObject.
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace MTools
{
    public static class MJson
    {
        // Reads <file>.json from dir through ResourceUtils' versioned lookup. null when the file
        // is missing, invalid or not a JSON object.
        public static MDictionary LoadVersionedJSONFile(string file, string dir)
        {
            string path = ResourceUtils.GetFilePath(file + ".json", dir);
            if (path == null)
            {
                return null;
            }
            try
            {
                JsonDocumentOptions options = new JsonDocumentOptions();
                options.AllowTrailingCommas = true;
                options.CommentHandling = JsonCommentHandling.Skip;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), options))
                {
                    return Convert(doc.RootElement) as MDictionary;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("MJson: cannot read " + path + ": " + e.Message);
                return null;
            }
        }

        static MObject Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    MDictionary dict = new MDictionary();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        dict.addValue(Convert(p.Value), p.Name);
                    }
                    return dict;
                case JsonValueKind.Array:
                    MArray array = new MArray(e.GetArrayLength());
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        array.addObject(Convert(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return new MObject(e.GetString());
                case JsonValueKind.Number:
                    return new MObject(e.GetRawText());
                case JsonValueKind.True:
                    return new MObject("true");
                case JsonValueKind.False:
                    return new MObject("false");
                default:
                    return new MObject();
            }
        }
    }
}
