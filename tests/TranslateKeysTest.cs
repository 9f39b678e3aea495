/*
 * Checks the translate CSV against every key the game is expected to look up. The keys come from a
 * hand-kept literal list and from enum member names, some used as they are and some given a fixed
 * prefix or suffix. Load reads a CSV from Resources/CSV next to the test binaries, requires each
 * row to have as many comma-separated fields as LanguageType has names, requires a unique first
 * field, and keys the rows by that field. FormatKeys gathers the keys whose texts are passed to
 * string.Format, and the second test checks that each translation uses exactly the placeholders
 * {0} to {n-1} for the expected argument count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Checks the shipped CSV data against every key the game builds for GlobalCSV.
    public class TranslateKeysTest
    {
        /// <summary>
        /// Split with a null separator cuts on any whitespace, so these keys may be wrapped across
        /// lines freely.
        /// </summary>
        const string Literal = @"AD ADChest ADDiamond ADHire ADNO ADReborn ADRefresh ADReroll AppName Attack BuyCoreTip BuyGoldTip
BuyTip CaveEnter CaveTip CaveTipLite Check Chest ChestMaxTipLite Coin Copy CopyEnd Core Core1 Core50
Core8 Defeat DialogAskNotification DialogAwake1 DialogAwake2 DialogAwake3 DialogBattleBoss
DialogCollectPiece DialogDeepFloor DialogFindMiner1 DialogFindMiner2 DialogFirstDiamond1
DialogFirstDiamond2 DialogSaveMiner1 DialogSaveMiner2 DialogSaveMiner3 DialogSaveMiner4
DialogUpgrade1 DialogUpgrade2 Diamond Diamond0 Diamond10 Diamond2 Difficulty DownloadNow EvilDiamond
ExchangeWeaponTipLite Fire FireTip FireTip2 FireTip3 Found Free Genie GenieCollect GenieDialog
GenieRub GenieRubNothing GenieRubWish0 GenieRubWish1 GenieRubWish2 GenieRubWishDialog Getable
Gold100 Gold1000 Gold10000 Got Hire IAPAndroidNow IAPAndroidTip IAPListTip IAPTip IAPTipLite
IncreaseStar LV Layer Leader Level LevelOutTip Load MaxStar MaxValue Me Miner MinerHiredMaxTipLite
MinerJournal MinerMaxTipLite MinerSkillUnlock MinerUnlock NewVersionTip OK OfflineNotification
OfflineTip OfflineTipCave OfflineTipChest OfflineTipChestAuto OfflineTipMiner OfflineTipMinerAuto
OldPlayerTip2 OldPlayerTip3 Open Pass Purify PurifyTip Refresh RemainTime Reroll RerollFailedTipLite
RerollRules RerollSuccessTipLite RerollTip ReviveTip Rules Sell SellTip SettingAD SettingADWifi
SettingAuto SettingAutoChest SettingAutoMiner SettingAutoNow SettingAutoNowChestTip
SettingAutoNowMinerTip SettingAutoNowNone SettingAutoTip SettingEffect SettingFeedback SettingMusic
SettingRate SettingRateNormal SettingRateTip SettingSetting SettingShake SettingShare
SettingShareNormal SettingShareTip SettingSound Share ShareCancel ShareError ShareInfo ShareKeyEnter
ShareKeyError ShareKeyMe ShareKeySuccess ShareReturn ShareShare ShareSuccess ShareText
ShareTitleEnter ShareTitleSelect SkillRewardTip SkillUnlock StarFailedTipLite StarNo StarRules
StarSuccessTipLite StarTip StatueBreak StatueDialog StatueStroke StatueStrokeBuff
StatueStrokeNothing TeamChangeTipLite TeamUpgradeTipLite Tip Tips TotalTime Trinket Unknown Victory
Weapon TeamCountSpecial TeamCountSpecial2";

        // Number of arguments each string.Format caller passes after the translated text.
        const string FormatArgs = @"ADDiamond=1 BuyCoreTip=1 BuyGoldTip=1 BuyTip=1 DialogCollectPiece=1 DialogSaveMiner4=4
FireTip2=1 GenieDialog=2 GenieRubWish0=1 GenieRubWish1=2 GenieRubWish2=2 Layer=1 MinerSkillUnlock=1 MinerUnlock=1
NewVersionTip=1 OfflineTip=2 OfflineTipChest=1 OfflineTipChestAuto=1 OfflineTipMiner=1 OfflineTipMinerAuto=1 SellTip=1
SettingEffect=1 SettingRateTip=1 SettingShareTip=1 ShareInfo=1 ShareText=1 SkillRewardTip=2 SkillUnlock=1 StarTip=4
RerollTip=4 TeamCountSpecial=1 TeamCountSpecial2=0 CoreNoneInfo=0 CoreGiantInfo=2";

        /// <summary>
        /// Names drops Max and MaxCount in every case; None and All are dropped as well only when
        /// skipSentinels is true.
        /// </summary>
        static readonly string[] Sentinels = { "None", "All", "Max", "MaxCount" };
        /// <summary>
        /// Column 0 of each row holds the key, so translations occupy columns 1 to Columns-1, which
        /// is the range the placeholder test walks.
        /// </summary>
        static readonly int Columns = Enum.GetNames(typeof(GlobalConfig.LanguageType)).Length;

        /// <summary>
        /// Each value is the whole row, so index 0 repeats the key and translation n sits at index
        /// n.
        /// </summary>
        static Dictionary<string, string[]> Load(string name)
        {
            string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "CSV", name + ".csv"));
            // A carriage return from CRLF line endings would stay attached to the last field of
            // every row, because the split below cuts only on the newline character.
            Assert.DoesNotContain('\r', text);
            // Empty lines, including the one after a trailing newline, are dropped, and fields are
            // cut at every comma with no quoting, so a translation containing a comma adds a field
            // and fails the width check.
            var rows = text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(',')).ToList();
            foreach (var r in rows) Assert.True(r.Length == Columns, name + ": bad row '" + string.Join(",", r) + "'");
            // Repeats are collected and reported together, because ToDictionary below would
            // otherwise throw on the first repeat with a less useful message.
            var dup = rows.GroupBy(r => r[0]).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            Assert.True(dup.Count == 0, name + ": duplicate keys " + string.Join(" ", dup));
            return rows.ToDictionary(r => r[0]);
        }

        /// <summary>
        /// For example, a type with members A, None and Max yields A and None, or only A when
        /// skipSentinels is true.
        /// </summary>
        static IEnumerable<string> Names(Type t, bool skipSentinels = false) =>
            Enum.GetNames(t).Where(n => n != "Max" && n != "MaxCount" && !(skipSentinels && Sentinels.Contains(n)));

        /// <summary>
        /// Filters by numeric order, so any miner member declared after All is left out.
        /// </summary>
        static IEnumerable<GlobalConfig.MinerType> Miners() =>
            Enum.GetValues(typeof(GlobalConfig.MinerType)).Cast<GlobalConfig.MinerType>().Where(m => m < GlobalConfig.MinerType.All);

        /// <summary>
        /// Includes the FormatArgs keys, Special and SpecialStar followed by each miner name, and
        /// each weapon and trinket name followed by Info. The sequence may repeat a key: the first
        /// test removes repeats with Distinct, and the second checks a repeated key twice.
        /// </summary>
        static IEnumerable<string> FormatKeys() =>
            FormatArgs.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')[0])
            .Concat(Miners().Select(m => "Special" + m)).Concat(Miners().Select(m => "SpecialStar" + m))
            .Concat(Names(typeof(GlobalConfig.WeaponType), true).Concat(Names(typeof(GlobalConfig.TrinketType), true)).Select(n => n + "Info"));

        [Fact]
        public void EveryKeyTheGameBuildsHasARow()
        {
            var rows = Load("translate");
            var keys = Literal.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
            // MinersUI.PageType is non-public and nested, so it is reached through reflection.
            // None and All are kept for these types, so they need rows too.
            foreach (var t in new[] { typeof(GlobalConfig.MinerType), typeof(GlobalConfig.QualityType), typeof(GlobalConfig.ItemType),
                typeof(GlobalConfig.ItemBuffType), typeof(GlobalConfig.SkillType), typeof(GlobalConfig.WeaponType), typeof(GlobalConfig.TrinketType),
                typeof(GlobalConfig.EventType), typeof(GlobalConfig.PointType), typeof(GlobalConfig.DifficultyType), typeof(Platform),
                typeof(MinersUI).GetNestedType("PageType", BindingFlags.NonPublic) })
                keys.AddRange(Names(t));
            // An effect named X needs the key SettingEffectX; None and All are skipped here.
            keys.AddRange(Names(typeof(GlobalConfig.EffectType), true).Select(n => "SettingEffect" + n));
            // Each skill before All needs two rows, so a skill S needs SkillS1 and SkillS2.
            foreach (var s in Enum.GetValues(typeof(GlobalConfig.SkillType)).Cast<GlobalConfig.SkillType>().Where(s => s < GlobalConfig.SkillType.All))
                keys.AddRange(new[] { "Skill" + s + "1", "Skill" + s + "2" });
            keys.AddRange(FormatKeys());
            // Distinct keeps a key that comes from both the literal list and an enum from being
            // listed twice in the failure message.
            var missing = keys.Distinct().Where(k => !rows.ContainsKey(k)).ToList();
            Assert.True(missing.Count == 0, "missing translate keys: " + string.Join(" ", missing));
            // Column 1 of the Tips row must contain a full-width slash.
            Assert.Contains("／", rows["Tips"][1]);

            // The names CSV goes through the same width and uniqueness checks in Load, and must
            // also have at least 20 rows with no empty key and no key starting with @.
            var names = Load("names");
            Assert.True(names.Count >= 20 && names.Keys.All(k => k.Length > 0 && !k.StartsWith("@")));
        }

        [Fact]
        public void FormatTextsHaveTheirCallersPlaceCount()
        {
            var rows = Load("translate");
            // DialogSaveMiner4=4 maps to 4; a key listed twice in FormatArgs would make
            // ToDictionary throw.
            var counts = FormatArgs.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .ToDictionary(p => p.Split('=')[0], p => int.Parse(p.Split('=')[1]));
            foreach (var key in FormatKeys())
            {
                // An explicit FormatArgs count wins. Otherwise Special followed by the Death miner
                // takes 7, SpecialStar and Info keys take 1, and every other Special key takes 4.
                int want = counts.TryGetValue(key, out var c) ? c
                    : key == "Special" + GlobalConfig.MinerType.Death ? 7 : key.StartsWith("SpecialStar") || key.EndsWith("Info") ? 1 : 4;
                // Column 0 is the key itself, so only translation columns are scanned.
                for (int col = 1; col < Columns; col++)
                {
                    // Gathers distinct placeholder indexes in ascending order, so {1} used three
                    // times counts once; items with alignment or format text, such as {0:N0}, do
                    // not match this pattern.
                    var used = Regex.Matches(rows[key][col], @"\{(\d+)\}").Select(m => int.Parse(m.Groups[1].Value)).Distinct().OrderBy(i => i);
                    // The indexes must be exactly 0 to want-1 with no gap, so want 2 accepts
                    // {0}{1} and rejects {0}{2}; want 0 means no placeholder at all, as for
                    // TeamCountSpecial2.
                    Assert.True(used.SequenceEqual(Enumerable.Range(0, want)), key + " column " + col + " should use {0}..{" + (want - 1) + "}");
                }
            }
        }
    }
}
