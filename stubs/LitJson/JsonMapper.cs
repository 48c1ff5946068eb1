// Replacement of ILRuntime's LitJson, written for this project: it reads JSON objects into
// Dictionary<int, JsonData> and maps public fields and properties, handing the work to Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);

        public static void RegisterILRuntimeCLRRedirection(ILRuntime.Runtime.Enviorment.AppDomain appdomain) { }
    }

    [JsonConverter(typeof(JsonDataConverter))]
    public class JsonData
    {
        internal JToken token;

        public string ToJson() => token.ToString(Formatting.None);
    }

    class JsonDataConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(JsonData);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => new JsonData { token = JToken.Load(reader) };

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            => ((JsonData)value).token.WriteTo(writer);
    }
}
