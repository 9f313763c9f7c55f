// Stand-in of the JsonFx JSON library (JsonFx.Json): JsonReader, JsonWriter and JsonIgnore, handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonIgnoreAttribute : Attribute { }

	// Public fields and properties, [JsonIgnore] members left out, enums as numbers, unknown members skipped.
	class JsonFxContract : DefaultContractResolver
	{
		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var p = base.CreateProperty(member, memberSerialization);
			if (member.IsDefined(typeof(JsonIgnoreAttribute), true)) p.Ignored = true;
			return p;
		}

		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {
			ContractResolver = new JsonFxContract(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			EqualityComparer = ReferenceEqualityComparer.Instance,
			DateParseHandling = DateParseHandling.None,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};
	}

	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return string.IsNullOrWhiteSpace(value) ? default(T) : JsonConvert.DeserializeObject<T>(value, JsonFxContract.Settings);
		}
	}

	public static class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, JsonFxContract.Settings); }
	}
}
