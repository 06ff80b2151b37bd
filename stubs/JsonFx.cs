// Stand-in for JsonFx, which the NuGet registry doesn't serve: Serialize hands on to System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
    public static class JsonWriter
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string Serialize(object value) => JsonSerializer.Serialize(value, value.GetType(), options);
    }
}
