/*
 * Keeps the player's saved state in static lists and dictionaries backed by a local SQLite
 * database, and writes each change back as it happens. The static constructor opens the main
 * database, copying the packaged one into persistent storage first if needed. Initialize must then
 * run once to load every table into memory, drop rows whose Decrypt fails, fill in missing
 * defaults and, when several user rows are found, fold rows from the older per-difficulty
 * databases into the main one. After that the Add, Update and Remove helpers keep the in-memory
 * collections and the tables in step, encrypting a row before each insert or update. Clear wipes
 * the miner, share, item, chest and buff tables and their lists so a fresh Initialize rebuilds
 * them.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;

public class GlobalData
{
    static string DatabaseName = "data";
    static SQLiteConnection _connection;
    /// <summary>
    /// Connections to the difficulty 1 and 2 databases; set only in Initialize's merge branch and
    /// closed and nulled before it returns, so every merge step treats null as nothing to fold in.
    /// </summary>
    static List<SQLiteConnection> _connections;
    /// <summary>
    /// Miners whose first status slot is not None, leader included; RefreshMiners swaps in a sorted
    /// copy, so a held reference can go stale.
    /// </summary>
    public static List<MinerData> miners = new List<MinerData>();
    public static List<MinerData> minersNone = new List<MinerData>();
	public static MinerData me;
    public static List<int> minersTeamCount;
    public static List<ShareData> sharesList = new List<ShareData>();
    public static List<ChestData> chestsList = new List<ChestData>();
    public static Dictionary<GlobalConfig.ItemType, ItemData> itemsDic = new Dictionary<GlobalConfig.ItemType, ItemData>();
    public static List<BuffData> buffsList = new List<BuffData>();
    public static Dictionary<GlobalConfig.WeaponType, CoreData> weaponList = new Dictionary<GlobalConfig.WeaponType, CoreData>();
    public static Dictionary<GlobalConfig.TrinketType, CoreData> trinketList = new Dictionary<GlobalConfig.TrinketType, CoreData>();

    public static UserData user;


	static GlobalData()
    {
        _connection = ConnectByDifficulty();
    }

    /// <summary>
    /// Appends the difficulty number to DatabaseName unless it is zero, so 0 opens "data" and 2
    /// opens "data2", and returns a read-write connection to that file under persistentDataPath.
    /// </summary>
    public static SQLiteConnection ConnectByDifficulty(int diff = 0)
    {
        string name = DatabaseName;
        if (diff != 0)
        {
            name += diff.ToString();
        }
        string filepath = string.Format("{0}/{1}", Application.persistentDataPath, name);
        // On first run the file is read from the app package through a jar URL into its assets
        // folder and written out; the empty loop blocks the caller until WWW finishes.
        if (!File.Exists(filepath))
        {
            Debug.Log("Database not in Persistent path");
            WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" +name);
            while (!loadDB.isDone)
            {

            }
            File.WriteAllBytes(filepath, loadDB.bytes);
            Debug.Log("Database written");
        }

        return new SQLiteConnection(filepath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
    }

	/// <summary>
	/// The user loads first because the time checks, team limits and item conversion read it; then
	/// come cores, miners, chests, items with UserCheckItems, buffs and shares, and the old
	/// connections close only after every step that reads them.
	/// </summary>
	public static void Initialize(Action callback)
    {
        Debuger.Debuger.Log("开始初始化数据" + Time.time);
		_connection.CreateTable<UserData> ();
        var query = GetUser();
        var list = new List<UserData>(query);
        // No row gives a fresh user; one row is kept unless Decrypt fails, in which case it is
        // deleted and replaced; several rows are merged below.
        if (list.Count == 0)
        {
            user = UserNew();
        }
        else if (list.Count == 1)
        {
            user = list[0];
            if (!user.Decrypt())
            {
                _connection.Delete(user);
                user = UserNew();
            }
        }
        else
        {
            // Merges into a new row: currency and buff totals are summed, progress, dates and core
            // counters take the maximum, and every old row, readable or not, is deleted.
            user = UserNew();
            foreach (var u in list)
            {
                if(!u.Decrypt())
                {
                    _connection.Delete(u);
                    continue;
                }
                user.CoinValue += u.CoinValue;
                user.Diamond += u.Diamond;
                user.DoubleDiamond += u.DoubleDiamond;
                user.Layer = Mathf.Max(user.Layer, u.Layer);
                user.Progress = Mathf.Max(user.Progress, u.Progress);
                user.LastDate = Mathf.Max(user.LastDate, u.LastDate);
                user.ShareDate = Mathf.Max(user.ShareDate, u.ShareDate);
                user.Event = Mathf.Max(user.Event, u.Event);
                user.UpDate = Mathf.Max(user.UpDate, u.UpDate);
                user.CoreCount = Mathf.Max(user.CoreCount, u.CoreCount);
                user.CoreOpened = Mathf.Max(user.CoreOpened, u.CoreOpened);
                user.BuffGold += u.BuffGold;
                user.BuffAttack += u.BuffAttack;
                user.BuffLucky += u.BuffLucky;
                _connection.Delete(u);
            }
            // i counts layers across difficulties until the boss HP at i reaches the old formula's
            // HP for the merged Layer; if difficultyLayerOffset were 100 and i stopped at 150,
            // Difficulty becomes 149 / 100 = 1 and Layer 149 % 100 + 1 = 50.
            int i = 1;
            while (true)
            {
                if (GlobalGame.bossHPWithLayer(i, i / GlobalConfig.difficultyLayerOffset) >= GlobalGame.bossHpOld(user.Layer))
                {
                    user.Difficulty = (i - 1) / GlobalConfig.difficultyLayerOffset;
                    user.Layer = (i - 1) % GlobalConfig.difficultyLayerOffset + 1;
                    break;
                }
                i++;
            }
            UpdateUserOnly();
            GlobalConfig.isDiffRemove = true;
            // Only this branch opens the difficulty 1 and 2 databases; the miner, chest and item
            // steps below fold their rows into the main one.
            _connections = new List<SQLiteConnection>();
            _connections.Add(ConnectByDifficulty(1));
            _connections.Add(ConnectByDifficulty(2));
        }
        UserCheckCoin();
        UserCheckTime();
        UserCheckSkillDate();

		_connection.CreateTable<CoreData>();
		var queryC = GetCores();
        // Rows that fail Decrypt are deleted; the rest go to weaponList or trinketList by core
        // type, where Dictionary.Add needs each type only once.
        foreach (var c in queryC)
        {
            if (!c.Decrypt())
            {
                _connection.Delete(c);
                continue;
            }
            if (GlobalGame.isCoreWeapon(c.CoreType))
            {
                weaponList.Add((GlobalConfig.WeaponType)c.CoreType, c);
                continue;
            }
            trinketList.Add((GlobalConfig.TrinketType)c.CoreType, c);
        }
        // Every weapon type from CoreGold up to, not including, All gets a row; missing ones are
        // created at quality 0 and inserted. The trinket loop below does the same from CoreDiary.
        for (int i = (int)GlobalConfig.WeaponType.CoreGold; i < (int)GlobalConfig.WeaponType.All; i++)
		{
			if (!weaponList.ContainsKey((GlobalConfig.WeaponType)i))
			{
				CoreData c = new CoreData();
				c.CoreType = i;
				c.Quality = 0;
				AddCoreWeapon(c);
			}
		}
		for (int i = (int)GlobalConfig.TrinketType.CoreDiary; i < (int)GlobalConfig.TrinketType.All; i++)
		{
			if (!trinketList.ContainsKey((GlobalConfig.TrinketType)i))
			{
				CoreData c = new CoreData();
				c.CoreType = i;
				c.Quality = 0;
				AddCoreTrinket(c);
			}
		}

		_connection.CreateTable<MinerData>();
        var queryM = GetMiners();
        foreach (var m in queryM)
        {
            if (!m.Decrypt())
            {
                _connection.Delete(m);
                continue;
            }
            // Only the first leader row is kept; later ones pass their level through Mathf.Max and
            // are deleted.
            if (m.Type == (int)GlobalConfig.MinerType.Me)
            {
                if (me == null)
                {
                    me = m;
                }
                else
                {
                    me.Level = Mathf.Max(me.Level, m.Level);
                    _connection.Delete(m);
                    continue;
                }
            }
            if (m.statusList[0] == GlobalConfig.MinerStatusType.None)
            {
                minersNone.Add(m);
            }
            else
            {
                miners.Add(m);
            }
        }
		// With no leader row a level 1 leader is made, its status string repeating the Me status
		// code three times, and saved.
		if (me == null)
        {
            me = new MinerData
			{
				Name = "Me",
				Level = 1,
                Quality = 1,
				Type = (int)GlobalConfig.MinerType.Me,
				Value = 0
			};
            me.DecryptStatus(((int)GlobalConfig.MinerStatusType.Me).ToString()
                              + ((int)GlobalConfig.MinerStatusType.Me).ToString()
                              + ((int)GlobalConfig.MinerStatusType.Me).ToString());
            me.Encrypt();
			_connection.Insert(me);
            miners.Add(me);
		}
        if(_connections != null)
        {
            foreach (var conn in _connections)
            {
                conn.CreateTable<MinerData>();
                var queryMD = conn.Table<MinerData>();
                foreach (var m in queryMD)
                {
                    if (!m.Decrypt())
                    {
                        continue;
                    }
                    if (m.Type == (int)GlobalConfig.MinerType.Me)
                    {
                        me.Level = Mathf.Max(me.Level, m.Level);
                    }
                    else
                    {
                        AddMiner(m);
                    }
                }
            }
        }
        // Team limits are checked in load order, then the list is sorted, then trimmed, so the
        // trim keeps the first minerHiredCountMax miners in sorted order with the leader at index
        // 0.
        CheckMinersTeamCount();
		RefreshMiners();
        CheckMinersCount();

		_connection.CreateTable<ChestData>();
        var queryChest = GetChests();
        foreach (var c in queryChest)
        {
            // Chests past chestOrMinerCountMax are deleted along with unreadable ones; the
            // old-database chests added below go through AddChest with no such cap.
            if (!c.Decrypt() || chestsList.Count >= GlobalConfig.chestOrMinerCountMax)
            {
                _connection.Delete(c);
                continue;
            }
            chestsList.Add(c);
        }
        if(_connections != null)
        {
            foreach (var conn in _connections)
            {
                conn.CreateTable<ChestData>();
                var queryCD = conn.Table<ChestData>();
                foreach (var c in queryCD)
                {
                    if (!c.Decrypt())
                    {
                        continue;
                    }
                    AddChest(c);
                }
            }
        }

		_connection.CreateTable<ItemData> ();
		var queryI = GetItems();
		foreach (var item in queryI)
		{
			if (!item.Decrypt())
			{
				_connection.Delete(item);
				continue;
			}
			itemsDic.Add((GlobalConfig.ItemType)item.Type, item);
		}
		// Every item type from 0 below All gets an entry, so UserCheckItems can index itemsDic by
		// any type without a missing key.
		for (int i = 0; i < (int)GlobalConfig.ItemType.All; i++)
		{
			if (!itemsDic.ContainsKey((GlobalConfig.ItemType)i))
			{
				ItemData it = new ItemData();
				it.Type = i;
				AddItem(it);
			}
		}
        UserCheckItems();

		_connection.CreateTable<BuffData> ();
        var queryBuff = GetBuffs();
        var currentTime = GlobalConfig.TimeNow();
        foreach (var b in queryBuff)
        {
            if (!b.Decrypt())
            {
                _connection.Delete(b);
                continue;
            }
            // Keeps only buffs ending strictly between now and now + buffDurationMax; with now
            // 1000 and a maximum of 3600, a Date of 1000 or 4600 is deleted and 1001 to 4599 is
            // kept.
            if (b.Date <= currentTime || b.Date >= currentTime + GlobalConfig.buffDurationMax)
            {
                _connection.Delete(b);
                continue;    
            }
            buffsList.Add(b);
        }

		_connection.CreateTable<ShareData> ();
		var queryS = GetShares();
		foreach (var s in queryS)
        {
            if (!s.Decrypt())
            {
                _connection.Delete(s);
                continue;
            }
            sharesList.Add(s);
		}
        if (sharesList.Count == 0)
		{
			ShareData shareSelf = new ShareData();
			shareSelf.Key = GlobalConfig.udid;
			AddShare(shareSelf);
		}

        // The old difficulty databases are folded in by now.
        if (_connections != null)
        {
            _connections.ForEach(c => c.Close());
            _connections = null;
        }
        Debuger.Debuger.Log("完成初始化数据" + Time.time);
        if (callback != null)
            callback ();
    }

	public static void Clear()
	{
		// Resets the user's progress, currency and buff fields and saves them; Difficulty,
		// Progress, DoubleDiamond and the core and user rows are left as they are.
		user.Layer = 1;
        user.SubLayer = 1;
		user.Coin = 0;
		user.Diamond = 0;
		user.ChestOpened = 0;
		user.TeamCount = 1;
		user.SkillCrazeDate = 0;
		user.SkillDiamondDate = 0;
		user.VideoWatched = 0;
		user.BuffAttack = 0;
		user.ShareDate = 0;
		user.Event = 0;
		user.BuffGold = 0; 
		user.BuffLucky = 0;
		user.CoinPower = 0;
        user.CoinValue = new ValuePower(0);
		UpdateUser();
		_connection.DeleteAll<MinerData>();
		_connection.DeleteAll<ShareData>();
		_connection.DeleteAll<ItemData>();
		_connection.DeleteAll<ChestData>();
		_connection.DeleteAll<BuffData>();
		// The loaded rows go with them, so Initialize builds the leader, items and share anew.
		miners.Clear();
		minersNone.Clear();
		me = null;
		sharesList.Clear();
		itemsDic.Clear();
		chestsList.Clear();
		buffsList.Clear();
	}

    public static IEnumerable<UserData> GetUser()
    {
		return _connection.Table<UserData>();
    }
    /// <summary>
    /// Inserts a fresh encrypted user at layer 1, sub-layer 1, team size 1 with LastDate from the
    /// local clock, and returns it without setting the static user.
    /// </summary>
    public static UserData UserNew()
    {
		UserData user = new UserData
		{
			Layer = 1,
            SubLayer = 1,
			TeamCount = 1,
            LastDate = GlobalMath.ConvertDateTimeInt(System.DateTime.Now)
		};
        user.Encrypt();
		_connection.Insert(user);
		return user;
    }


    public static void UserCheckCoin()
    {
        if (user.Coin < 0 || user.CoinPower < 0)
        {
            user.Coin = 0;
            user.CoinPower = 0;
            user.CoinValue = new ValuePower(0);
        }
        else
        {
            // When Coin has more decimal digits than ValuePower.valueIndex, the extra low digits
            // move into CoinPower: with valueIndex 6, Coin 123456789 has 9 digits, so Coin becomes
            // 123456789 / 10^3 floored to 123456 and CoinPower 3.
            var digit = user.Coin.ToString().Length;
            if (digit > ValuePower.valueIndex)
            {
                user.Coin = Mathf.FloorToInt(user.Coin / Mathf.Pow(10, digit - ValuePower.valueIndex));
                user.CoinPower = digit - ValuePower.valueIndex;
                user.CoinValue = new ValuePower(user.Coin, user.CoinPower);
            }
        }
    }

    /// <summary>
    /// Sets GlobalConfig.timeOffset from the saved UpDate base plus GlobalTransport.Uptime(); an
    /// uptime of 0 leaves the offset at 0. Nothing is saved here.
    /// </summary>
    public static void UserCheckTime()
    {
        var upTime = GlobalTransport.Uptime();
        if (upTime == 0)
        {
            GlobalConfig.timeOffset = 0;
            return;
        }
        var curUTC = GlobalMath.ConvertDateTimeInt(System.DateTime.Now);
        // With no base yet, or a LastDate later than base plus uptime, a new base is taken as now
        // minus uptime and the offset is 0.
        if (user.UpDate == 0 || user.LastDate > user.UpDate + upTime)
        {
            
            user.UpDate = curUTC - upTime;
            GlobalConfig.timeOffset = 0;
        }else{
            // Otherwise the offset is base plus uptime minus now: with UpDate 1000, uptime 500 and
            // now 1600, timeOffset is -100.
            var upUTC = user.UpDate + upTime;
            GlobalConfig.timeOffset = upUTC - curUTC;
        }

    }

    /// <summary>
    /// Caps each skill date at now plus that skill's cooldown, so a stored date further ahead
    /// shrinks to one full cooldown.
    /// </summary>
    public static void UserCheckSkillDate()
    {
        if (user.SkillCrazeDate > GlobalConfig.TimeNow() + GlobalConfig.skillCoolDownDic[GlobalConfig.SkillType.Craze])
        {
            user.SkillCrazeDate = GlobalConfig.TimeNow() + GlobalConfig.skillCoolDownDic[GlobalConfig.SkillType.Craze];
        }
        if (user.SkillDiamondDate > GlobalConfig.TimeNow() + GlobalConfig.skillCoolDownDic[GlobalConfig.SkillType.FastTime])
        {
            user.SkillDiamondDate = GlobalConfig.TimeNow() + GlobalConfig.skillCoolDownDic[GlobalConfig.SkillType.FastTime];
        }
    }

    /// <summary>
    /// Needs itemsDic to hold every item type first. Adds item counts from the old databases, turns
    /// any legacy buff totals into Legendary items, then adds the attack and gold bonuses of all
    /// held items into the user.
    /// </summary>
    public static void UserCheckItems()
    {
        if(_connections != null)
        {
            foreach (var conn in _connections)
            {
                conn.CreateTable<ItemData>();
                var queryI = conn.Table<ItemData>();
                foreach (var item in queryI)
                {
                    if (!item.Decrypt())
                    {
                        continue;
                    }
                    itemsDic[(GlobalConfig.ItemType)item.Type].countDic[GlobalConfig.QualityType.Common]  += item.countDic[GlobalConfig.QualityType.Common];
                    itemsDic[(GlobalConfig.ItemType)item.Type].countDic[GlobalConfig.QualityType.Rare] += item.countDic[GlobalConfig.QualityType.Rare];
                    itemsDic[(GlobalConfig.ItemType)item.Type].countDic[GlobalConfig.QualityType.Epic] += item.countDic[GlobalConfig.QualityType.Epic];
                    itemsDic[(GlobalConfig.ItemType)item.Type].countDic[GlobalConfig.QualityType.Legendary] += item.countDic[GlobalConfig.QualityType.Legendary];
                }
            }
        }

		// When any legacy buff total is non-zero, the three are summed into a Legendary budget,
		// then cleared and saved before items are granted.
		if (user.BuffLucky != 0
        || user.BuffAttack != 0
        || user.BuffGold != 0)
        {
            var countLegendary = user.BuffAttack + user.BuffGold + user.BuffLucky;
            user.BuffGold = 0;
            user.BuffLucky = 0;
            user.BuffAttack = 0;
            UpdateUserOnly();
			var itemActiveL = GlobalGame.activeItemListWithLayer(user.LayerAll(), false);
            var itemStructL = new List<GlobalConfig.ItemStruct>();
            for (int i = 0; i < itemActiveL.Count; i++)
			{
                itemStructL.Add(GlobalGame.itemStructWithItemType(itemActiveL[i], 1));
			}
            var legendaryScale = GlobalGame.countScaleOfItemByQuality[GlobalConfig.QualityType.Legendary];
			// Walks the layer's active items backward from the last, wrapping, each Legendary
			// grant costing legendaryScale × item value until the budget is zero or below. With
			// scale 2, A value 3, B value 1 and budget 10: B leaves 8, A leaves 2, B leaves 0.
			int k = itemActiveL.Count - 1;
			if (k >= 0)
			{
                while (countLegendary > 0)
                {
                    countLegendary -= legendaryScale * itemStructL[k].value;
                    itemsDic[itemStructL[k].type].countDic[GlobalConfig.QualityType.Legendary]  += 1;
                    k--;
                    if (k < 0)
                    {
                        k = itemActiveL.Count - 1;
                    }
                }
			}
            foreach (var v in itemsDic.Values)
            {
				UpdateItem(v);
			}
			GlobalConfig.isLuckyRemove = true;
		}

		// For each item and each quality from Common below All, value × quality scale × count is
		// added to BuffAttack or BuffGold by the item's buff type; other buff types add nothing.
		foreach (var v in itemsDic.Values)
		{
            var structItem = GlobalGame.itemStructWithItemType((GlobalConfig.ItemType)v.Type, 1);
			for (int i = (int)GlobalConfig.QualityType.Common; i < (int)GlobalConfig.QualityType.All; i++)
			{
				switch (structItem.buff)
				{
					case GlobalConfig.ItemBuffType.AttackAll:
						user.BuffAttack += structItem.value * GlobalGame.countScaleOfItemByQuality[(GlobalConfig.QualityType)i] * v.countDic[(GlobalConfig.QualityType)i];
						break;
					case GlobalConfig.ItemBuffType.GoldOutput:
						user.BuffGold += structItem.value * GlobalGame.countScaleOfItemByQuality[(GlobalConfig.QualityType)i] * v.countDic[(GlobalConfig.QualityType)i];
						break;
					default:
						break;
				}
			}
		}
	}
	

	public static void UserAddCoin(ValuePower coin)
	{
        user.CoinValue += coin;
		UpdateUser();
	}

	public static void UserAddDiamond(int dia)
	{
        user.Diamond += dia;
		UpdateUser();
	}

	/// <summary>
	/// Passing difficultyLayerOffset starts the next difficulty at layer 1; the check wraps only
	/// once per call.
	/// </summary>
	public static void UserAddLayer(int layer = 1)
	{
        user.Layer += layer;
        user.SubLayer = 1;
		user.ChestOpened = 0;
        if(user.Layer > GlobalConfig.difficultyLayerOffset)
        {
            user.Layer = 1;
            user.Difficulty += 1;
		}
		UpdateUser();
	}

	public static void UserAddSubLayer(int layer = 1)
	{
        user.SubLayer += layer;
		UpdateUser();
	}

	public static void UserAddProgress()
	{
		user.Progress += 1;
		UpdateUser();
	}

	public static void UserAddDoubleDiamond()
	{
		user.DoubleDiamond += 1;
        UpdateUser();
	}

	/// <summary>
	/// Moves LastDate forward to TimeNow, never back, before saving; UpdateUserOnly below saves
	/// without this bump.
	/// </summary>
	public static void UpdateUser()
	{
        var time = GlobalConfig.TimeNow();
		if (user.LastDate < time)
        {
            user.LastDate = time;
        }
		user.Encrypt();
		_connection.Update(user);
	}

    public static void UpdateUserOnly()
    {
        user.Encrypt();
        _connection.Update(user);
    }

    public static IEnumerable<MinerData> GetMiners()
    {
		return _connection.Table<MinerData>();
    }

    /// <summary>
    /// Insertion sort into a new list. The leader always goes to the front; any other miner goes
    /// before the first non-leader ranking below it: lower teamList status value, then higher
    /// Quality, Star, minerTypeListDic rank, then Value, an equal Value putting the newer one
    /// ahead.
    /// </summary>
    public static void RefreshMiners()
    {
        var sorted = new List<MinerData>();
        foreach (var m in miners)
        {
			if (sorted.Count == 0)
			{ 
				sorted.Add(m);
                continue;
			}
            var isAdd = false;
            for (int i = 0; i < sorted.Count; i++)
            {
                var m2 = sorted[i];
                if (m.Type == (int)GlobalConfig.MinerType.Me
                    || (m.statusList[GlobalConfig.teamList] < m2.statusList[GlobalConfig.teamList] && m2.Type != (int)GlobalConfig.MinerType.Me)
                    || (m.statusList[GlobalConfig.teamList] == m2.statusList[GlobalConfig.teamList] && m.Quality > m2.Quality && m2.Type != (int)GlobalConfig.MinerType.Me)
                    || (m.statusList[GlobalConfig.teamList] == m2.statusList[GlobalConfig.teamList] && m.Quality == m2.Quality && m.Star > m2.Star && m2.Type != (int)GlobalConfig.MinerType.Me)
                    || (m.statusList[GlobalConfig.teamList] == m2.statusList[GlobalConfig.teamList] && m.Quality == m2.Quality && m.Star == m2.Star && GlobalConfig.minerTypeListDic[(GlobalConfig.MinerType)m.Type] > GlobalConfig.minerTypeListDic[(GlobalConfig.MinerType)m2.Type] && m2.Type != (int)GlobalConfig.MinerType.Me)
                    || (m.statusList[GlobalConfig.teamList] == m2.statusList[GlobalConfig.teamList] && m.Quality == m2.Quality && m.Star == m2.Star && GlobalConfig.minerTypeListDic[(GlobalConfig.MinerType)m.Type] == GlobalConfig.minerTypeListDic[(GlobalConfig.MinerType)m2.Type] && m.Value >= m2.Value && m2.Type != (int)GlobalConfig.MinerType.Me))
                {
                    sorted.Insert(i, m);
                    isAdd = true;
                    break;
                }
            }
            if (!isAdd)
            {
                sorted.Add(m);
            }
        }
        miners = sorted;
    }

    /// <summary>
    /// Counts, per slot, non-leader miners in Team status in list order; once a slot holds more
    /// than user.TeamCount, each further one is set to Hired and saved, so earlier miners keep
    /// their places.
    /// </summary>
    public static void CheckMinersTeamCount()
	{
		GlobalGame.UpdateTeamCount();

		minersTeamCount = new List<int>
		{
			0,
			0,
			0
		};
		for (int i = 0; i < miners.Count; i++)
		{
			for (int j = 0; j < minersTeamCount.Count; j++)
			{
				if (miners[i].statusList[j] == GlobalConfig.MinerStatusType.Team && miners[i].Type != (int)GlobalConfig.MinerType.Me)
				{
					minersTeamCount[j]++;
					if (minersTeamCount[j] > user.TeamCount)
					{
						minersTeamCount[j] = user.TeamCount;
						miners[i].statusList[j] = GlobalConfig.MinerStatusType.Hired;
						UpdateMiner(miners[i]);
					}
				}
			}
		}
    }

    /// <summary>
    /// The index stays fixed while the list shrinks: with a cap of 5 and 7 miners, index 5 is
    /// removed twice, leaving 5. minersNone is trimmed the same way.
    /// </summary>
    public static void CheckMinersCount()
    {
        if (miners.Count > GlobalConfig.minerHiredCountMax)
       {
            int i = GlobalConfig.minerHiredCountMax;
            while (i < miners.Count)
            {
                var mRemove = miners[i];
                _connection.Delete(mRemove);
                miners.Remove(mRemove);
            }
        }
		if (minersNone.Count > GlobalConfig.chestOrMinerCountMax)
		{
			int i = GlobalConfig.chestOrMinerCountMax;
			while (i < minersNone.Count)
			{
                var mnrRemove = minersNone[i];
                _connection.Delete(mnrRemove);
                minersNone.Remove(mnrRemove);
			}
		}
    }

    public static void AddMiner(MinerData m)
    {
        if (m.statusList[0] == GlobalConfig.MinerStatusType.None)
        {
            minersNone.Add(m);
        }
        else
        {
            miners.Add(m);    
        }
        m.Encrypt();
        _connection.Insert(m);
    }

    public static void SaveMiner(MinerData m)
    {
		// Puts the miner at index 1, just behind the leader's front slot from RefreshMiners, takes
		// it out of minersNone and saves it.
		miners.Insert(1, m);
        minersNone.Remove(m);
        UpdateMiner(m);
	}

	public static void UpdateMiner(MinerData m)
	{
		m.Encrypt();
		_connection.Update(m);
	}

    public static void RemoveMiner(MinerData m)
	{
		// Deletes the row only when the miner is in one of the two lists; RemoveChest and
		// RemoveBuff below delete the row whether or not it is listed.
		if (miners.Contains(m))
        {
            miners.Remove(m);
			_connection.Delete(m);
        }else if (minersNone.Contains(m))
		{
			minersNone.Remove(m);
			_connection.Delete(m);
        }
    }

    public static IEnumerable<ChestData> GetChests()
    {
        return _connection.Table<ChestData>();
    }

    public static void AddChest(ChestData c)
    {
		c.Encrypt();
        chestsList.Add(c);
		_connection.Insert(c);
    }

	public static void RemoveChest(ChestData c)
	{
		if (chestsList.Contains(c))
		{
			chestsList.Remove(c);
		}
		_connection.Delete(c);
	}

    public static IEnumerable<ItemData> GetItems()
    {
		return _connection.Table<ItemData>();
    }

    public static void AddItem(ItemData it)
    {
		it.Encrypt();
        itemsDic.Add((GlobalConfig.ItemType)it.Type, it);
		_connection.Insert(it);
    }

	public static void UpdateItem(ItemData it)
	{
		it.Encrypt();
		_connection.Update(it);
	}

    public static IEnumerable<CoreData> GetCores()
    {
		return _connection.Table<CoreData>();
    }

	public static void AddCoreWeapon(CoreData co)
	{
		co.Encrypt();
        weaponList.Add((GlobalConfig.WeaponType)co.CoreType, co);
		_connection.Insert(co);
	}

    public static void AddCoreTrinket(CoreData co)
	{
		co.Encrypt();
        trinketList.Add((GlobalConfig.TrinketType)co.CoreType, co);
        _connection.Insert(co);
	}
	public static void UpdateCore(CoreData co)
	{
		co.Encrypt();
		_connection.Update(co);
	}

	public static IEnumerable<BuffData> GetBuffs()
    {
		return _connection.Table<BuffData>();
    }

    public static void AddBuff(BuffData b)
    {
		b.Encrypt();
        buffsList.Add(b);
		_connection.Insert(b);
    }

	public static void RemoveBuff(BuffData b)
	{
        if(buffsList.Contains(b))
        {
            buffsList.Remove(b);
        }
		_connection.Delete(b);
	}

    public static IEnumerable<ShareData> GetShares()
    {
        return _connection.Table<ShareData>();
    }

    public static void AddShare(ShareData s)
    {
        s.Encrypt();
        sharesList.Add(s);
        _connection.Insert(s);
    }

}
