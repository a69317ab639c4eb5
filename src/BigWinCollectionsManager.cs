/*
 * Keeps a ladder of six big-win thresholds for each slot machine, plus the largest win recorded on
 * it, and stores both in PlayerPrefs as JSON. The first Awake runs loadDataFromPrefs. That either
 * generates thresholds for every LevelManager level, loads the saved JSON, or converts an older
 * comma-separated layout, and each path ends by saving. Other code reports wins and opens the info
 * window through the static saveWin and showCollectionInfo delegates, which each live instance
 * subscribes to. A win that beats the stored one is saved, one tracking event goes out per
 * threshold crossed, and the in-game sidebar is refreshed.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;
using MiniJSON;

public class BigWinCollectionsManager : MonoBehaviour
{
	#region Keys
	public const string BWC_BigWins_KEY = "PREFS_BigWinCollectionsData_KEY";
	public const string BWC_Thresholds_KEY = "PREFS_BigWinCollectionsGeneratedData_KEY";
	private const string BWC_CONVERTED = "BWC_Conv";
	#endregion

	/// <summary>
	/// Keyed by level name like nameToData. loadDataFromPrefs replaces the whole dictionary.
	/// </summary>
	public static Dictionary<string, decimal> machineNameToCollectedNumber = new Dictionary<string, decimal>();	// the actual values that each machine has
	public static string lastMachineName = string.Empty;

	/// <summary>
	/// These start as empty delegates, so invoking them needs no null check even when no manager
	/// exists.
	/// </summary>
	public static System.Action<string> showCollectionInfo = delegate {  };
	public static System.Action<string, decimal> saveWin = delegate {  };

	static private List<BigWinCollectionDataItem> collectionDataList = new List<BigWinCollectionDataItem>();	// the list with all the machines generated data
	/// <summary>
	/// Holds the same items as collectionDataList, keyed by machine name. CreateDataV2 does not
	/// regenerate a name already present here.
	/// </summary>
	static private Dictionary<string, BigWinCollectionDataItem> nameToData = new Dictionary<string, BigWinCollectionDataItem>();

	/// <summary>
	/// Static, so only the first instance's Awake loads from PlayerPrefs and later instances reuse
	/// that data.
	/// </summary>
	static public bool isReady = false;

	/// <summary>
	/// Indexed by level position modulo its 31 entries, so level index 31 reuses the first value.
	/// </summary>
	static float[] baseVal = new float[] { 0.005f, 0.0075f, 0.01f, 0.0125f, 0.0175f, 0.025f, 0.0375f, 0.05f, 0.0625f, 0.075f, 0.0875f, 0.1f, 0.125f, 0.175f, 0.2f, 0.225f, 0.25f, 0.3f, 0.35f, 0.375f, 0.4f, 0.45f, 0.5f, 1.25f, 2.5f, 3.75f, 5f, 12.5f, 25f, 37.5f, 50f };
	/// <summary>
	/// Multipliers between consecutive thresholds. The starting index rotates with level position,
	/// so neighbouring machines climb at different rates.
	/// </summary>
	static int[] baseMul = new int[] { 2, 3, 4, 5 };



	/// <summary>
	/// Subscribes this instance to both static delegates and to level-list rebuilds. OnDestroy
	/// removes the same three handlers.
	/// </summary>
	void Awake()
	{
		showCollectionInfo += this.OnShowBigWinCollectionInfo;
		saveWin += this.OnSaveBigWin;

		LevelManager.onRebuildLevelList += checkForMissingMachines;

		if(!isReady)
		{
			loadDataFromPrefs();
			isReady = true;
		}
	}

	private void OnDestroy()
	{
		showCollectionInfo -= this.OnShowBigWinCollectionInfo;
		saveWin -= this.OnSaveBigWin;
		LevelManager.onRebuildLevelList -= checkForMissingMachines;
	}

	/// <summary>
	/// The reference amount is the credits of the package nearest the first available credit price
	/// point. Level i gets a base of baseVal[i % 31] times that amount, and its multiplier pattern
	/// starts at i % 4. Example with a reference of 1,000,000 credits: level 0 gets 5,000, 10,000,
	/// 30,000, 120,000, 600,000 and 1,200,000.
	/// </summary>
	static private void CreateDataV2()
	{
		decimal baseRefPrice = StoreController.GetNearestPackagesToPrice(Consumable.credits, StoreController.GetAvailablePricePoints(Consumable.credits)[0],1)[0].Credits;

		// read all the slots and generate data for them
		for (int i = 0; i < LevelManager.Instance.levels.Length; i++)
		{
			decimal basePrize = (decimal)baseVal[i % baseVal.Length] * baseRefPrice;


			List<object> thresholds = CalcValues(basePrize, i % baseMul.Length);
			string machineName = LevelManager.Instance.levels[i].levelName;
			string machinePrettyName = LevelManager.Instance.levels[i].displayName;

			BigWinCollectionDataItem itemData = new BigWinCollectionDataItem(machinePrettyName, machineName, thresholds);


			if(!collectionDataList.Contains(itemData))
				collectionDataList.Add(itemData);

			if(!nameToData.ContainsKey(machineName))
				nameToData.Add(machineName, itemData);
		}
	}

	/// <summary>
	/// Reads the thresholds JSON first, with one encoded string per machine name decoded by
	/// BigWinCollectionDataItem, and then the recorded wins. Loaded items overwrite same-named
	/// entries in nameToData. If the thresholds string is empty, the wins are not read either.
	/// </summary>
	static private void LoadDataV2()
	{
		string thresholds = PlayerPrefs.GetString(BWC_Thresholds_KEY, string.Empty);

		if(string.IsNullOrEmpty(thresholds))
			return;

		Dictionary<string, object> machinesCollectData = Json.Deserialize(thresholds) as Dictionary<string, object>;

		foreach (KeyValuePair<string, object> byMachData in machinesCollectData)
		{
			BigWinCollectionDataItem itemData = new BigWinCollectionDataItem(findPrettyNameFor(byMachData.Key), byMachData.Key, byMachData.Value as string);

			if(!collectionDataList.Contains(itemData))
				collectionDataList.Add(itemData);

			if(!nameToData.ContainsKey(byMachData.Key))
				nameToData.Add(byMachData.Key, itemData);
			else
				nameToData[byMachData.Key] = itemData;
		}

		string savedMachData = PlayerPrefs.GetString(BWC_BigWins_KEY, string.Empty);

		if(string.IsNullOrEmpty(savedMachData))
			return;

		Dictionary<string, object> machinesSavedValues = Json.Deserialize(savedMachData) as Dictionary<string, object>;

		foreach (KeyValuePair<string, object> savedMachValue in machinesSavedValues)
		{

			if(machineNameToCollectedNumber.ContainsKey(savedMachValue.Key))
				machineNameToCollectedNumber[savedMachValue.Key] = decimal.Parse( savedMachValue.Value.ToString(), NumberStyles.Any);
			else
				machineNameToCollectedNumber.Add(savedMachValue.Key, decimal.Parse( savedMachValue.Value.ToString(), NumberStyles.Any));
		}
	}

	/// <summary>
	/// Writes the format flag 2, the wins as JSON and a name-to-encoded-thresholds JSON object,
	/// then flushes. The flag's presence routes later loads to LoadDataV2.
	/// </summary>
	static private void SaveDataV2()
	{
		PlayerPrefs.SetInt(BWC_CONVERTED, 2);

		PlayerPrefs.SetString(BWC_BigWins_KEY, Json.Serialize(machineNameToCollectedNumber));

		Dictionary<string, string> builder = new Dictionary<string, string>();

		foreach (KeyValuePair<string, BigWinCollectionDataItem> bwc in nameToData)
			builder.Add(bwc.Key, bwc.Value.Encode());

		string json = Json.Serialize(builder);
		PlayerPrefs.SetString(BWC_Thresholds_KEY, json);

		PlayerPrefs.Save();

	}

	/// <summary>
	/// Picks one of three paths. A missing thresholds key means generate and save. A present
	/// conversion flag means load and save. Otherwise the stored strings use the older layout and
	/// are converted. Recorded wins are cleared first, so every path rebuilds them from storage.
	/// </summary>
	static private void loadDataFromPrefs()
	{
		machineNameToCollectedNumber = new Dictionary<string, decimal>();

		bool hasConvertedData = PlayerPrefs.HasKey(BWC_CONVERTED);
		bool isFirstLaunch = !PlayerPrefs.HasKey(BWC_Thresholds_KEY);

		// make new generated data and save it
		if(isFirstLaunch)
		{
			CreateDataV2();
			SaveDataV2();
		}
		else
		{
			if(hasConvertedData)
			{
				LoadDataV2();
				SaveDataV2(); 	// this adds new machines that were added in the game since the last load
			}
			else
			{
				// convert from V1 to v2 data

				// get the saved values
				string savedMachData = PlayerPrefs.GetString(BWC_BigWins_KEY, string.Empty);

				if(!string.IsNullOrEmpty(savedMachData))
				{
					// The older wins string alternates name and value, for example "A,500,B,1200".
					// A repeated name keeps its first value.
					string[] savedMachValues = savedMachData.Split(new string[]{","}, StringSplitOptions.None);

					for (int i = 0; i < savedMachValues.Length; i+=2)
					{
						decimal value = decimal.Parse(savedMachValues[i + 1], NumberStyles.Any);

						if(!machineNameToCollectedNumber.ContainsKey(savedMachValues[i]))
							machineNameToCollectedNumber.Add(savedMachValues[i], value);
					}
				}

				// convert the levels/gens
				string thresholds = PlayerPrefs.GetString(BWC_Thresholds_KEY, string.Empty);
				// Groups of seven items follow. Names already in nameToData are skipped. The
				// others are converted with the group position i/7 as the multiplier start index.
				string[] values = thresholds.Split(new string[]{","}, StringSplitOptions.None);

				for (int i = 0; i < values.Length; i+=7) // each machine has its name followed by 6 values
				{
					if(nameToData.ContainsKey(values[i]))
						continue;

					string[] oneSetting = new string[7];
					Array.Copy(values, i, oneSetting, 0, 7);


					decimal[] thresholdsNums = ConvertPreviousValues(oneSetting, machineNameToCollectedNumber.ContainsKey(values[i])? machineNameToCollectedNumber[values[i]] : new decimal(0), i/7);

					List<object> fThresholds = new List<object>();

					foreach(decimal d in thresholdsNums)
						fThresholds.Add(d);


					collectionDataList.Add(new BigWinCollectionDataItem(findPrettyNameFor(values[i]), values[i], fThresholds));
					nameToData.Add(values[i], collectionDataList[collectionDataList.Count - 1]);
				}

				// Adds thresholds for levels absent from the older string and saves, which sets
				// the conversion flag so later loads take the LoadDataV2 path.
				checkForMissingMachines();
			}
		}
	}
	
	/// <summary>
	/// Boxes the decimals into a list of objects, the form passed to the BigWinCollectionDataItem
	/// constructor here.
	/// </summary>
	static private List<object> CalcValues(decimal basePrize, int multiplierIndex)
	{
		decimal[] list =  CalculateValues(basePrize, multiplierIndex);
		List<object> listObj = new List<object>();

		foreach(decimal d in list)
			listObj.Add(d);

		return listObj;
	}

	/// <summary>
	/// Produces the base, then each value times the next baseMul entry, starting at multiplierIndex
	/// and wrapping. The decrement lets the pre-increment read baseMul[multiplierIndex] first.
	/// Example: base 100 with index 2 gives 100, 400, 2,000, 4,000, 12,000 and 48,000.
	/// </summary>
	static private decimal[] CalculateValues(decimal basePrize, int multiplierIndex)
	{
		decimal[] values = new decimal[6];
		values[0] = basePrize;
		
		multiplierIndex--;

		for(int i = 1; i < values.Length; i++)
			values[i] = values[i-1] * baseMul[++multiplierIndex % baseMul.Length];
		
		return values;
	}

	/// <summary>
	/// Converts the previous values.
	/// </summary>
	/// <returns>The previous values.</returns>
	/// <param name="prevValues">Prev values.</param>
	/// <param name="biggestWin">Biggest win : so far we didn't keep track of the levels achieved, we only knew the times that player had "Big Win" but not the "Wow" "Fantastic"</param>
	static private decimal[] ConvertPreviousValues(string[] prevValues, decimal biggestWin, int multiplierIndex)
	{
		// prevValues is one older group: a name, then six thresholds. lastWonLevel is the last old
		// threshold that biggestWin reaches. The ladder is rebuilt from the old first value, and
		// the recorded win becomes the new threshold at that level. Example: an old ladder of
		// 5,000, 10,000, 30,000 and up with a best win of 35,000 gives level 2.
		decimal[] thresholds = new decimal[6];

		int valueOffset = 1;
		int lastWonLevel = -1;
		
		for(int i = 0; i < thresholds.Length; i++)
		{
			 thresholds[i] = decimal.Parse(prevValues[i + valueOffset], NumberStyles.Any);

			if(biggestWin >= thresholds[i])
				lastWonLevel = i;
		}

		string prevMachineName = prevValues[0];

		// calculate the new value
		thresholds = CalculateValues(decimal.Parse(prevValues[valueOffset], NumberStyles.Any), multiplierIndex);

		// If no old threshold was reached, the recorded win stays as it was.
		if(lastWonLevel > -1)
		{
			// set the actual won value, so it now has a "collected" value of 0 and it leaves the previous value counter
			decimal nVal = thresholds[lastWonLevel];

			if(machineNameToCollectedNumber.ContainsKey(prevMachineName))
				machineNameToCollectedNumber[prevMachineName] = nVal;
		}

		return thresholds;
	}


	/// <summary>
	/// Runs whenever the level list is rebuilt. It creates items for level names not yet in
	/// nameToData and saves everything.
	/// </summary>
	static private void checkForMissingMachines()
	{
		CreateDataV2();
		SaveDataV2();
	}


	/// <summary>
	/// Sends one analytics event carrying the machine name and Type set to Star or Diamond.
	/// </summary>
	void TrackBigWinStar(bool isStar, string machineName)
	{
	    Dictionary<string, object> customParams = new Dictionary<string, object>();		
	    customParams.Add("Machine", machineName);
	    
		if (isStar == true) 
		{
	        customParams.Add("Type", "Star");
		} 
		else 
		{
	        customParams.Add("Type", "Diamond");			
		}

	    App.Tracker.track("Big Win Star", customParams, false);
	}

	/// <summary>
	/// An unknown name yields a readable message instead of null, and that message then serves as
	/// the item's display name.
	/// </summary>
	static private string findPrettyNameFor(string machineName)
	{
		for (int i = 0; i < LevelManager.Instance.levels.Length; i++) 
		{
			if(LevelManager.Instance.levels[i].levelName == machineName)
				return LevelManager.Instance.levels[i].displayName;
		}

		return "Could not find Level Definition with name: " + machineName;
	}


	/// <summary>
	/// Stores the machine in the static lastMachineName before enabling the info window.
	/// </summary>
	void OnShowBigWinCollectionInfo(string machineName)
    {
		lastMachineName = machineName;
		ConnectionlessPopupManager.EnableWindow<BigWinCollectionInfoWindow>(128);
    }

	/// <summary>
	/// Only a win larger than the stored one is saved, and an equal or smaller win changes nothing.
	/// previousLevel stays -1 for a machine with no record. Example: a first win reaching index 2
	/// sends three events with previousLevel + i of -1, 0 and 1, all Star.
	/// </summary>
	void OnSaveBigWin(string machineName, decimal bigWinValue)
	{
		if(machineName.Length < 1)
			return;

		int previousLevel = -1;
		int curLevel = getClosestLevelFromAmount(machineName, bigWinValue);
		bool needsToSave = true;


		if(machineNameToCollectedNumber.ContainsKey(machineName))
		{
			previousLevel = getClosestLevelFromAmount(machineName, machineNameToCollectedNumber[machineName]);

			if(bigWinValue > machineNameToCollectedNumber[machineName])
				machineNameToCollectedNumber[machineName] = bigWinValue;
			else
				needsToSave = false;
		}
		else
		{
			machineNameToCollectedNumber.Add(machineName, bigWinValue);
		}


		// see if we reached any kind of new threshold and the starter should be informed
		if(previousLevel < curLevel)
		{
			for (int i = 0; i < curLevel - previousLevel; i++) 
			{
				TrackBigWinStar((previousLevel + i < 2), machineName);	// 2 being 'Huge Win', meaning everything bellow it is a star
			}
		}

		if(needsToSave)
		{
			SaveDataV2();

			BigWinCollectionInGameSideBar.refresh();
		}
	}

	static public string getPrettyNameForMachine(string machineName)
	{
		foreach ( BigWinCollectionDataItem bwc in collectionDataList)
		{
			if(bwc.machineName == machineName)
				return bwc.prettyName;
		}
		return "NA";
	}

	/// <summary>
	/// Unknown machines get a fixed fallback ladder, so level lookups still work for them.
	/// </summary>
	static public List<decimal> getValuesForMachine(string machineName)
	{
		foreach ( BigWinCollectionDataItem bwc in collectionDataList)
		{
			if(bwc.machineName == machineName)
				return bwc.levelThresholds;
		}

		return new List<decimal>(){1000, 10000, 30000, 100000, 1000000, 1000000000};
	}

	/// <summary>
	/// Returns the index of the highest threshold not above amount, or -1 below the first. With the
	/// fallback ladder, 15,000 stops the loop at index 2 and returns 1, 500 returns -1, and
	/// anything at or past the last threshold returns 5.
	/// </summary>
	static public int getClosestLevelFromAmount(string machineName, decimal amount)
	{
		int curLevel = 0;
		List<decimal> levelValues = getValuesForMachine(machineName);

		int valuesCount = levelValues.Count;
		for (curLevel = 0; curLevel < valuesCount; curLevel++)
		{
			if(amount < levelValues[curLevel])
				break;
		}

		if(curLevel == 0 && amount < levelValues[0])
			return -1;

		return curLevel == 0 ? 0 : curLevel - 1;
	}

	/// <summary>
	/// level must be 0 to 5 for the ladders built here, and the -1 from getClosestLevelFromAmount
	/// is not a valid index.
	/// </summary>
	static public decimal getMachineLevelAmount(string machineName, int level)
	{
		return getValuesForMachine(machineName)[level];
	}
	

	/// <summary>
	/// Returns 0 for a machine with no recorded win.
	/// </summary>
	static public decimal getLastSavedBigWin(string machineName)
	{
		decimal val = new decimal(0);
		if(machineNameToCollectedNumber.ContainsKey(machineName))
			val = machineNameToCollectedNumber[machineName];

		return val;
	}








	#region Public Static functions
	/// <summary>
	/// Reloads from PlayerPrefs regardless of isReady and replaces the recorded wins.
	/// </summary>
	static public void reloadData()
	{
		loadDataFromPrefs();
	}
	#endregion
}
