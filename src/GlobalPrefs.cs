/*
 * Wraps PlayerPrefs in getter and setter pairs, one pair per saved setting. Each key is a fixed
 * string, sometimes with an index or enum name appended. Missing keys read as 0 or an empty
 * string, so the flags stored inverted (sound, music, vibration, wifi ads) default to on and the
 * others to off or zero.
 */
using System;
using UnityEngine;

public class GlobalPrefs
{
	/// <summary>
	/// These strings are the stored key names, so changing one orphans the values already saved
	/// under it.
	/// </summary>
	static String kUDID = "kUDID";
	static String kUID = "kUID";
	static String kControl = "kControl";
	static String kControlFlip = "kControlFlip";
	static String kLengthMax = "kLengthMax";
	static String kSkinIndex = "kSkinIndex";
	static String kSkillIndex = "kSkillIndex";
	static String kSkillIndex2 = "kSkillIndex2";
	static String kSkillHas = "kSkillHas";
	static String kSkinHas = "kSkinHas";
	static String kName = "kName";
	static String kDate = "kDate";
	static String kDay7Index = "kDay7Index";
	static String kShareURL = "kShareURL";
	static String kShareShortURL = "kShareShortURL";
	static String kVolumeSound = "kVolumeSound";
	static String kVolumeBGM = "kVolumeBGM";
	static String kRate = "kRate";
	static String kTree = "kTree";
	static String kIsForSale = "kIsForSale";
	static String kGuidePurify = "kGuidePurify";
	static String kOldPlayer = "kOldPlayer";
	static String kCheat = "kCheat";
	static String kDifficulty = "kDifficulty";
	static String kEffect = "kEffect";
	static String kVibrate = "kVibrate";
	static String kAutoSellChest = "kAutoSellChest";
	static String kAutoSellMiner = "kAutoSellMiner";
	static String kTeamList = "kTeamList";
	static String kWifiAD = "kWifiAD";
	static String kShareAndroid = "kShareAndroid";
	static String kRateIOS = "kRateIOS";
	static String kVersionSkill = "kVersionSkill";
	static String kVersionSkillNew = "kVersionSkillNew";

	public static bool RateIOS()
	{
		// Only a stored 1 reads as true, and the setter writes 1 or 0.
		return PlayerPrefs.GetInt(kRateIOS) == 1;
	}
	public static void RateIOS(bool open)
	{
		PlayerPrefs.SetInt(kRateIOS, open ? 1 : 0);
	}

	public static bool ShareAndroid()
	{
		return PlayerPrefs.GetInt(kShareAndroid) == 1;
	}
	public static void ShareAndroid(bool open)
	{
		PlayerPrefs.SetInt(kShareAndroid, open ? 1 : 0);
	}

	public static bool WifiAD()
	{
		// The flag is inverted: a missing key or 0 means on, and the setter stores 0 for on and 1
		// for off.
		return !PlayerPrefs.HasKey(kWifiAD) || PlayerPrefs.GetInt(kWifiAD) == 0;
	}
	public static void WifiAD(bool open)
	{
		PlayerPrefs.SetInt(kWifiAD, open ? 0 : 1);
	}

	public static bool AutoSellMiner(GlobalConfig.QualityType type)
	{
		// Each quality gets its own key, the prefix plus the enum name, so the toggles are
		// independent per quality.
		return PlayerPrefs.GetInt(kAutoSellMiner + type.ToString()) != 0;
	}
	public static void AutoSellMiner(GlobalConfig.QualityType type, bool auto)
	{
		PlayerPrefs.SetInt(kAutoSellMiner + type.ToString(), auto ? 1 : 0);
	}
	public static bool AutoSellChest(GlobalConfig.QualityType type)
	{
		return PlayerPrefs.GetInt(kAutoSellChest + type.ToString()) != 0;
	}
	public static void AutoSellChest(GlobalConfig.QualityType type, bool auto)
	{
		PlayerPrefs.SetInt(kAutoSellChest + type.ToString(), auto ? 1 : 0);
	}
	public static int TeamList()
	{
		return PlayerPrefs.GetInt(kTeamList);
	}
	public static void TeamList(int team)
	{
		PlayerPrefs.SetInt(kTeamList, team);
	}

	public static bool Vibrate()
	{
		// Stored inverted like WifiAD, so a fresh install reads true.
		return PlayerPrefs.GetInt(kVibrate) == 0;
	}
	public static void Vibrate(bool open)
	{
		PlayerPrefs.SetInt(kVibrate, open ? 0 : 1);
	}

	public static int Effect()
	{
		// A saved value wins; otherwise Android defaults to 1 and every other platform to 2.
		if(PlayerPrefs.HasKey(kEffect))
		{
			return PlayerPrefs.GetInt(kEffect);
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			return 1;
		}
		else
		{
			return 2;
		}
	}
	public static void Effect(int eff)
	{
		PlayerPrefs.SetInt(kEffect, eff);
	}
	public static int Difficulty()
	{
		// A missing key gives difficulty 0.
		return PlayerPrefs.GetInt(kDifficulty);
	}
	public static void Difficulty(int diff)
	{
		PlayerPrefs.SetInt(kDifficulty, diff);
	}

	public static bool isCheat()
	{
		return PlayerPrefs.GetInt(kCheat) != 0;
	}
	public static void isCheat(bool cheat)
	{
		PlayerPrefs.SetInt(kCheat, cheat ? 1 : 0);
	}

	public static int GuidePurify()
	{
		return PlayerPrefs.GetInt(kGuidePurify);
	}
	public static void GuidePurify(int len)
	{
		PlayerPrefs.SetInt(kGuidePurify, len);
	}
	public static int OldPlayer()
	{
		return PlayerPrefs.GetInt(kOldPlayer);
	}
	public static void OldPlayer(int len)
	{
		PlayerPrefs.SetInt(kOldPlayer, len);
	}

	public static bool ControlFlip()
	{
		// Any nonzero value counts as true, unlike the ==1 checks used by the other flags.
		return PlayerPrefs.GetInt(kControlFlip) != 0;
	}
	public static void ControlFlip(bool flip)
	{
		PlayerPrefs.SetInt(kControlFlip, flip ? 1 : 0);
	}
	public static int LengthMax()
	{
		return PlayerPrefs.GetInt(kLengthMax);
	}
	public static void LengthMax(int len)
	{
		PlayerPrefs.SetInt(kLengthMax, len);
	}

	


	public static int SkinIndex()
	{
		int i = PlayerPrefs.GetInt(kSkinIndex);
		// A saved index whose skin is not owned falls back to 0, which is returned even if skin 0
		// is not marked owned.
		if (!SkinHas(i))
		{
			i = 0;
		}
		return i;
	}
	/// <summary>
	/// Stores the index without checking ownership; only the getter checks it.
	/// </summary>
	public static void SkinIndex(int index)
	{
		PlayerPrefs.SetInt(kSkinIndex, index);
	}

	public static string ShareURL()
	{
		// Returns an empty string when nothing has been saved.
		return PlayerPrefs.GetString(kShareURL);
	}
	public static void ShareURL(string str)
	{
		PlayerPrefs.SetString(kShareURL, str);
	}

	public static string ShareShortURL()
	{
		return PlayerPrefs.GetString(kShareShortURL);
	}
	public static void ShareShortURL(string str)
	{
		PlayerPrefs.SetString(kShareShortURL, str);
	}

	public static bool VolumeSound()
	{
		// Inverted like Vibrate: 0 or a missing key means sound is on.
		return PlayerPrefs.GetInt(kVolumeSound) == 0;
	}
	public static void VolumeSound(bool open)
	{
		PlayerPrefs.SetInt(kVolumeSound, open ? 0 : 1);
	}

	public static bool VolumeBGM()
	{
		return PlayerPrefs.GetInt(kVolumeBGM) == 0;
	}
	public static void VolumeBGM(bool open)
	{
		PlayerPrefs.SetInt(kVolumeBGM, open ? 0 : 1);
	}


	public static bool SkinHas(int index)
	{
		// The key is the prefix plus the index, for example kSkinHas3 for skin 3.
		return PlayerPrefs.GetInt(kSkinHas + index) != 0;
	}
	public static void SkinHas(int index, bool has)
	{
		PlayerPrefs.SetInt(kSkinHas + index, has ? 1 : 0);
	}

	public static string UserName()
	{
		return PlayerPrefs.GetString(kName);
	}
	public static void UserName(string n)
	{
		PlayerPrefs.SetString(kName, n);
	}

	public static string LastDate()
	{
		return PlayerPrefs.GetString(kDate);
	}
	public static void LastDate(string d)
	{
		PlayerPrefs.SetString(kDate, d);
	}
	/// <summary>
	/// Counts claims toward the limit of 7 checked in Day7CanGet.
	/// </summary>
	public static int Day7Index()
	{
		return PlayerPrefs.GetInt(kDay7Index);
	}
	public static void Day7Index(int i)
	{
		PlayerPrefs.SetInt(kDay7Index, i);
	}
	public static bool Day7CanGet()
	{
		// True when today's short date text differs from the saved text and fewer than 7 claims
		// were made. The comparison uses culture-formatted text, not DateTime values.
		return DateTime.Now.ToShortDateString() != LastDate() && Day7Index() < 7;
	}

	public static bool VersionSkill()
	{
		return PlayerPrefs.GetInt(kVersionSkill) == 1;
	}
	public static void VersionSkill(bool v)
	{
		PlayerPrefs.SetInt(kVersionSkill, v ? 1 : 0);
	}

	public static bool VersionSkillNew()
	{
		return PlayerPrefs.GetInt(kVersionSkillNew) == 1;
	}
	public static void VersionSkillNew(bool v)
	{
		PlayerPrefs.SetInt(kVersionSkillNew, v ? 1 : 0);
	}

	public static bool Rate()
	{
		return PlayerPrefs.GetInt(kRate) == 1;
	}
	public static void Rate(bool v)
	{
		PlayerPrefs.SetInt(kRate, v ? 1 : 0);
	}

	public static bool Tree()
	{
		return PlayerPrefs.GetInt(kTree) == 1;
	}
	public static void Tree(bool v)
	{
		PlayerPrefs.SetInt(kTree, v ? 1 : 0);
	}

	public static bool IsForSale()
	{
		return PlayerPrefs.GetInt(kIsForSale) == 1;
	}
	public static void IsForSale(bool v)
	{
		PlayerPrefs.SetInt(kIsForSale, v ? 1 : 0);
	}
}
