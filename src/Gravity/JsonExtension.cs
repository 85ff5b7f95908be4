/*
 * JSON and BSON conversion through Newtonsoft.Json with its default settings: public fields and
 * properties by name, enums as numbers unless a converter is given. ToBson gives null for null, and
 * FromBson gives null for null, so a null object travels as an empty BSON block.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace Gravity
{
	public static class JsonExtension
	{
		public static string ToJson(this object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public static string ToJson(this object obj, Formatting formatting, params JsonConverter[] converters)
		{
			return JsonConvert.SerializeObject(obj, formatting, converters);
		}

		public static T FromJson<T>(this string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		public static object FromJson(this string json, Type type)
		{
			return JsonConvert.DeserializeObject(json, type);
		}

		public static byte[] ToBson(object obj)
		{
			if (obj == null)
				return null;

			using (var stream = new MemoryStream())
			using (var writer = new BsonDataWriter(stream))
			{
				JsonSerializer.CreateDefault().Serialize(writer, obj);
				writer.Flush();
				return stream.ToArray();
			}
		}

		public static object FromBson(this byte[] data, Type type)
		{
			if (data == null)
				return null;

			using (var reader = new BsonDataReader(new MemoryStream(data)))
				return JsonSerializer.CreateDefault().Deserialize(reader, type);
		}
	}
}
