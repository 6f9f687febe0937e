using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Reads a JSON structure that the game ships as a text asset in Resources.
    /// </summary>
    public static class Json
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, Converters = { new JsonStringEnumConverter() } };

        public static T Get<T>(string name) => JsonSerializer.Deserialize<T>(Resources.Load<TextAsset>(name).text, options);
    }
}
