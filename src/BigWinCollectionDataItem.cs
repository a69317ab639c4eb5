/*
 * Holds a machine's display name, internal name and decimal win thresholds. They are built either
 * from a raw list or from the JSON string that Encode writes and Decode reads back.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigWinCollectionDataItem {

	public string prettyName;
	public string machineName;
	public List<decimal> levelThresholds = new List<decimal>();

	// Takes raw data from data warehouse endpoint
	public BigWinCollectionDataItem(string prettyName, string machineName, List<object> thresholds) {
		this.prettyName = prettyName;
		this.machineName = machineName;

		for (int x = 0; x < thresholds.Count; x++) {
			// NumberStyles.Any accepts signs, separators, currency symbols and exponents in each
			// entry's ToString form; an entry that still fails to parse throws FormatException.
			levelThresholds.Add(decimal.Parse(thresholds[x].ToString(), System.Globalization.NumberStyles.Any));
		}
	}

	public BigWinCollectionDataItem(string prettyName, string machineName, string encodedData) {
		this.prettyName = prettyName;
		this.machineName = machineName;

		Decode(encodedData);
	}

	public string Encode() {
		Dictionary<string, object> holder = new Dictionary<string, object>();

		holder.Add("levelThresholds", levelThresholds);

		return MiniJSON.Json.Serialize(holder);
	}

	public void Decode(string encodedString) {
		Dictionary<string, object> decodedObject = MiniJSON.Json.Deserialize(encodedString) as Dictionary<string, object>;
		// Decode appends to levelThresholds rather than replacing it, so calling it on an item
		// that is already filled adds a second copy of the thresholds.
		List<object> levels = decodedObject["levelThresholds"] as List<object>;

		foreach (object value in levels) {
			levelThresholds.Add(decimal.Parse(value.ToString(), System.Globalization.NumberStyles.Any));
		}
	}


}
