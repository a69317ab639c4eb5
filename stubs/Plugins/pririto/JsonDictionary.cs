// Stand-in for pririto.storage.JsonDictionary: a string-keyed dictionary read from JSON.
using System.Collections.Generic;

namespace pririto.storage {
    public class JsonDictionary : Dictionary<string, object> {
        public JsonDictionary(IDictionary<string, object> values) : base(values) {
        }

        // The members of the JSON object json (empty when json is not an object).
        public JsonDictionary(string json) : this(MiniJSON.Json.Deserialize(json) as Dictionary<string, object> ?? new Dictionary<string, object>()) {
        }

        public string getString(string key, string defaultValue) {
            return TryGetValue(key, out object value) && value != null ? value.ToString() : defaultValue;
        }
    }
}
