// Stand-in for Facebook.MiniJSON (bundled with the Facebook SDK): JSON text becomes
// Dictionary<string, object>, List<object>, string, long, double, bool or null, parsed by LitJson.
using System.Collections.Generic;
using LitJson;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Returns null for null or malformed text.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;

			try
			{
				return ToPlain(JsonMapper.ToObject(json));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToPlain(JsonData data)
		{
			if (data == null)
				return null;

			switch (data.GetJsonType())
			{
			case JsonType.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (string strKey in data.Keys)
					dict[strKey] = ToPlain(data[strKey]);
				return dict;
			case JsonType.Array:
				List<object> list = new List<object>();
				for (int i = 0; i < data.Count; i++)
					list.Add(ToPlain(data[i]));
				return list;
			case JsonType.String:
				return (string)data;
			case JsonType.Int:
				return (long)(int)data;
			case JsonType.Long:
				return (long)data;
			case JsonType.Double:
				return (double)data;
			case JsonType.Boolean:
				return (bool)data;
			}
			return null;
		}
	}
}
