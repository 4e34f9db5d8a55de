// Stand-in for the LitJson plug-in (LitJson.JsonMapper): the reading is handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
	public class JsonMapper
	{
		public static T ToObject<T>(string _json) { return JsonConvert.DeserializeObject<T>(_json); }
	}
}
