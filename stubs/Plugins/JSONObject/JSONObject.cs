// Stand-in for the JSONObject library: parses JSON text by handing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// A parsed JSON value: an object's values in list with their names in keys, an array's items in
/// list, a string's text in str. Text that is not JSON gives an empty value.
/// </summary>
public class JSONObject {

	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	private string json = "null";

	/// <summary>Parses text; the depth and strictness arguments of the library are not needed.</summary>
	public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict) {
		try {
			using (JsonDocument doc = JsonDocument.Parse(text)) {
				Read(doc.RootElement);
			}
		} catch (JsonException) {
		}
	}

	private JSONObject(JsonElement element) {
		Read(element);
	}

	private void Read(JsonElement element) {
		json = element.GetRawText();
		switch (element.ValueKind) {
			case JsonValueKind.Object:
				foreach (JsonProperty property in element.EnumerateObject()) {
					keys.Add(property.Name);
					list.Add(new JSONObject(property.Value));
				}
				break;
			case JsonValueKind.Array:
				foreach (JsonElement item in element.EnumerateArray()) {
					list.Add(new JSONObject(item));
				}
				break;
			case JsonValueKind.String:
				str = element.GetString();
				break;
		}
	}

	/// <summary>The value's JSON text.</summary>
	public override string ToString() {
		return json;
	}
}
