/*
 * Tracks which player levels award a bonus perk and which one was last claimed. Init builds a
 * fixed level ladder, moves any level with a secret bonus up by one and reads the claimed index
 * from PlayerPrefs. Refresh then finds the next perk level for the current player level and
 * notifies OnNextBonusPerkLevelChanged. The ladder grows past its end with a constant step. The
 * public methods run Init lazily.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class BonusPerk {
	private const string PLAYER_PREF_NAME = "player_bonusPerkReceived";
	
	public static Action<int> OnNextBonusPerkLevelChanged;
	
	internal static bool _inited;
	/// <summary>
	/// Index into bonusLevels of the last claimed perk, or -1 when none is stored.
	/// </summary>
	internal static int _receiveIdx;

	// level list
	internal static List<int> bonusLevels;
	internal static int nBonus;
	internal static int lastBonusRate;
	
	// current bonus perk
	internal static int _bonusIdx;
	internal static int _bonusLevel;

	// player level
	private static int fakePlayerLevel = 0;

	//This is so we can reenable awarding bonuses a user may have missed 
	private static bool RETRIEVE_MISSED_BONUS = false;
	
	#region Public Static functions
	public static int GetNextBonusPerkLevel() {
		if (!_inited) {
			Init();
		}

		return _bonusLevel;
	}

	public static bool HasBonusPerk() {
		if (!_inited) {
			Init();
		}

		// flag should be used only in debug
		bool hasOld = RETRIEVE_MISSED_BONUS && (
			_bonusIdx > 0 && _receiveIdx < _bonusIdx - 1
		);

		// RETRIEVE_MISSED_BONUS is private and never set true in this class, so only an exact
		// match between player level and next perk level counts.
		return hasOld || _bonusLevel == playerLevel;
	}

	public static void ConfirmGranted() {
		if (!_inited) {
			Init();
		}

		if (!HasBonusPerk()) {
			return;
		}

		// Example: at level 28 with the next perk at index 1 (level 28), this stores 1. Refresh
		// then moves to index 2, because level 28 is already claimed.
		_receiveIdx = _bonusLevel <= playerLevel ? _bonusIdx : _bonusIdx - 1;
		PlayerPrefs.SetInt(PLAYER_PREF_NAME, _receiveIdx);

		Refresh();
		
		ConnectionlessPopupManager.EnableWindow<LimitedTimePerksWindow>();
	}

	public static void CheckBonusPerkReward ()
	{
		if (HasBonusPerk() && GlobalGameNames.currentGame != GlobalGameNames.GameNames.SPIN_WHEEL)
		{
			ConnectionlessPopupManager.EnableWindow<BonusPerkAwardWindow>(128);
		}
	}

	public static int playerLevel {
		get {
			return fakePlayerLevel > 0 ? fakePlayerLevel : App.Player.level;
		}
	}
	#endregion
	
	#region Private Static functions
	private static void Init() {
		_inited = true;

		const int STARTING_BONUS = 12;
		List<int> bonusList = new List<int> {
			STARTING_BONUS,
			28,
			50,
			80,
			114,
			148,
			190,
			234,
			279,
			343,
			388,
			455,
			499,
			572,
			648,
			710,
			777,
			844,
			911,
			978,
			1045,
			1112,
			1179,
			1246,
			1313,
			1380,
			1447,
			1514,
			1581,
			1648,
			1715,
			1782,
			1849,
			1916,
			1983,
			2050
		};

		bonusLevels = bonusList;
		nBonus = bonusLevels.Count;
		// The growth step comes from the last two entries before the secret-bonus shift: 2050 -
		// 1983 = 67.
		lastBonusRate = bonusLevels[nBonus - 1] - bonusLevels[nBonus - 2];
		for (int i = 0; i < nBonus; i ++) {
			int lv = bonusLevels[i];
			if (Economy.HasSecretBonusAtLevel(lv)) {
				bonusLevels[i]++;
			}
		}

		_receiveIdx = PlayerPrefs.GetInt(PLAYER_PREF_NAME, -1);

		Refresh();
	}
	
	private static int GetPlayerLevelFromBonusIndex(int bonusIdx) {
		if (bonusIdx < 0) {
			return -1;
		}
		if (bonusIdx >= nBonus) {
			CheckExpand(0, bonusIdx - nBonus + 1);
		}
		return bonusLevels[bonusIdx];
	}
	
	public static void Refresh() {
		if (!_inited) {
			Init();
		}		

		UpdatePlayerLevel(playerLevel);
		
		// A claimed index ahead of the next perk is reset to -1 and saved.
		if (_receiveIdx > _bonusIdx) {
			_receiveIdx = -1;
			PlayerPrefs.SetInt(PLAYER_PREF_NAME, _receiveIdx);
		}
		
		if (OnNextBonusPerkLevelChanged != null) {
			OnNextBonusPerkLevelChanged(_bonusLevel);
		}	
	}

	private static void UpdatePlayerLevel(int level) {
		int firstBonus = bonusLevels[0];

		if (level == firstBonus && _receiveIdx >= 0) {
			_bonusIdx = 1;
			_bonusLevel = bonusLevels[1];
			return;
		}

		if (level <= firstBonus) {
			_bonusIdx = 0;
			_bonusLevel = firstBonus;
			return;
		}

		CheckExpand(level, 5);

		int idx = 1;
		for(; level > bonusLevels[idx]; idx ++) {}

		if (level == bonusLevels[idx] && _receiveIdx >= idx) {
			idx++;
		}

		_bonusIdx = idx;
		_bonusLevel = bonusLevels[idx];
	}

	/// <summary>
	/// Does nothing when level is positive and below the last entry. Otherwise it appends at least
	/// max(5, n) entries and continues until the last entry exceeds level.
	/// </summary>
	private static void CheckExpand(int level = 0, int n = 5) {
		int lastLevel = bonusLevels[nBonus - 1];
		if (level > 0 && level < lastLevel) {
			return;
		}

		for (int i = Mathf.Max(5, n); lastLevel <= level || i > 0; i--) {
			lastLevel += lastBonusRate;
			if (Economy.HasSecretBonusAtLevel(lastLevel)) {
				lastLevel ++;
			}
			bonusLevels.Add(lastLevel);
			nBonus ++;
		}
	}
	#endregion
}
