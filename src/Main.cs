/*
 * Drives the mining scene each frame: it builds rooms, keeps the player and team miners in step
 * with the current room, and runs the story, offline-reward and skill-reward dialogs. Dialogs and
 * transitions take turns through the shared GlobalGame.loading flag. Code that opens a dialog or
 * loading screen sets it to Normal, and the closing callback sets it back to Not, which lets
 * Update pick the next pending event. Resuming computes an offline reward that Update later shows
 * and pays out. Boss maps start a countdown that stones miners according to the map style and ends
 * the fight at zero, while skill maps pay a precomputed reward in slices over skillDuration
 * seconds before rebuilding a normal map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class Main : MonoBehaviour
{
    /// <summary>
    /// Team miners other than the player; Build repositions them, and every per-miner helper below
    /// walks this list after handling player.
    /// </summary>
    private List<MinerInfo> miners = new List<MinerInfo>();
    /// <summary>
    /// The player's miner, created on the first Build and afterwards only moved to a new point.
    /// </summary>
    public MinerInfo player;
    /// <summary>
    /// Live arrows, each ticked in Update until its own Update returns true, then dropped from the
    /// list.
    /// </summary>
    private List<ArrowInfo> arrows = new List<ArrowInfo>();

    public RandomRoom room;

    /// <summary>
    /// Full length of the current boss fight in seconds, set by resetBoss; bossDurationCurrent
    /// counts down from it.
    /// </summary>
    private float bossDuration;
    private float bossDurationCurrent;
    public bool bossBattle = false;
    /// <summary>
    /// Set in resetBoss from GlobalGame.isStyleBoss(); when true, half the team is marked with
    /// stoneNow so they stone quickly.
    /// </summary>
    private bool bossDialog = false;
    /// <summary>
    /// Enables the countdown banner; on boss maps the intro banner's callback in Build turns it on.
    /// </summary>
    private bool showDuration = false;

    /// <summary>
    /// Set on resume when enough time has passed. While it is true, Update shows the offline
    /// dialog, and later resumes skip recomputing the reward.
    /// </summary>
    private bool offline = false;
    private GlobalConfig.RewardStruct offlineReward;

    private bool isSkill = false;
    /// <summary>
    /// Raised when a skill run ends so that the next idle Update shows the summary dialog for
    /// skillReward.
    /// </summary>
    private bool isSkillDialog = false;
    private float skillDuration = 10f;
    private float skillDurationCurrent;
    private GlobalConfig.RewardStruct skillReward;
    /// <summary>
    /// Portion of skillReward already paid; each frame pays only the difference between the newly
    /// due portion and this one.
    /// </summary>
    private GlobalConfig.RewardStruct skillRewardLast;

    /// <summary>
    /// Miner who speaks in the SaveMiner dialogs; when null, that stage is skipped.
    /// </summary>
    public MinerData talkMiner;

    /// <summary>
    /// Runs the resume path once at launch so the offline check happens before the first room is
    /// built with isFirst true, which leaves the miners unhidden. Each one-time notice flag is
    /// cleared before its tip is queued, so that tip appears only once.
    /// </summary>
    void Start()
    {
        Debug.Log("udid:" + GlobalConfig.udid);
        OnApplicationPause(false);
        Build(GlobalConfig.MapType.Normal, true);

        if (GlobalConfig.isLuckyRemove) {
            GlobalConfig.isLuckyRemove = false;
            GlobalTips.addTip(GlobalCSV.Translate("OldPlayerTip2"), GlobalCSV.Translate("OK"));
        }

        if (GlobalConfig.isDiffRemove) {
            GlobalConfig.isDiffRemove = false;
            GlobalTips.addTip(GlobalCSV.Translate("OldPlayerTip3"), GlobalCSV.Translate("OK"));
        }
    }

    /// <summary>
    /// On pause, calls GlobalData.UpdateUser and schedules a notification only past the
    /// AskNotification stage. On resume, it clears notifications, pays the platform share or rate
    /// reward, refreshes the skill cooldown UI and works out the offline reward.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause) {
            GlobalData.UpdateUser();
            if (GlobalData.user.Progress > (int)GlobalConfig.ProgressType.AskNotification) {
                GlobalStatic.NotificationMessage(GlobalCSV.Translate("OfflineNotification"), GlobalConfig.offlineMinuteMax, false);
            }
        }
        else {
            GlobalStatic.CleanNotification();
            GlobalData.UserCheckTime();

            if (Application.platform == RuntimePlatform.Android) {
                // The share flag is cleared whether or not the cooldown has passed, so a share
                // made inside the cooldown earns nothing later.
                if (GlobalPrefs.ShareAndroid()) {
                    GlobalPrefs.ShareAndroid(false);
                    int time = GlobalConfig.TimeNow();
                    if (time >= GlobalData.user.ShareDate) {
                        // Cooldown of 120 minutes: a share paid at time T pays again only once
                        // TimeNow reaches T + 7200.
                        GlobalData.user.ShareDate = time + 120 * 60;
                        int d = GlobalConfig.diamondRewardShare;
                        GlobalData.UserAddDiamond(d);
                        GlobalController.goldUI.UpdateDiamond(d);
                        GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyTip"), d), GlobalCSV.Translate("OK"));
                        GlobalController.animationUI.animationCountText(new ValuePower(d), GlobalStatic.positionBase(GlobalController.goldUI.diamondIcon.GetComponent<RectTransform>()), false, true);
                    }
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // The rate reward has no cooldown; clearing the flag first makes it pay once each
                // time the flag is set.
                if (GlobalPrefs.RateIOS()) {
                    GlobalPrefs.RateIOS(false);
                    int d = GlobalConfig.diamondRewardRate;
                    GlobalData.UserAddDiamond(d);
                    GlobalController.goldUI.UpdateDiamond(d);
                    GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyTip"), d), GlobalCSV.Translate("OK"));
                    GlobalController.animationUI.animationCountText(new ValuePower(d), GlobalStatic.positionBase(GlobalController.goldUI.diamondIcon.GetComponent<RectTransform>()), false, true);
                }
            }

            GlobalController.mainUI.UpdateSkillCD();

            // No offline reward is computed during a boss fight, up to and including the SaveMiner
            // stage, or while an earlier one is still waiting to be shown.
            if (bossBattle) {
                return;
            }
            if (GlobalData.user.Progress <= (int)GlobalConfig.ProgressType.SaveMiner) {
                return;
            }
            if (offline) {
                return;
            }


            int t = GlobalConfig.TimeNow();
            // Offline means at least 120 seconds since LastDate. Minutes round up and are capped:
            // 185 seconds gives ceil(3.08) = 4 minutes, unless offlineMinuteMax is smaller.
            offline = t >= GlobalData.user.LastDate + 2 * 60;
            if (offline) {
                int min = Mathf.CeilToInt((t - GlobalData.user.LastDate) / 60f);
                min = Mathf.Min(min, GlobalConfig.offlineMinuteMax);
                offlineReward = GlobalGame.rewardForMin(min);
            }
            GlobalData.UpdateUser();
        }
    }

    /// <summary>
    /// Replaces the current room with a new one of the given type and places the player and team at
    /// random points in its main room. With pooling on, the old road and ground objects are passed
    /// to the new room for reuse; otherwise the old object is destroyed. The map-specific UI runs
    /// in the loading screen's callback, which ends by setting loading to Not so Update resumes the
    /// game flow.
    /// </summary>
    public void Build(GlobalConfig.MapType type = GlobalConfig.MapType.Normal, bool isFirst = false, GlobalConfig.EventType eventT = GlobalConfig.EventType.None)
    {
        GlobalAudio.BGMVolume(1f, false);
        GlobalAudio.playBGM(true, 0);

        GameObject road = null;
        GameObject ground = null;
        if (room != null) {
            if (GlobalConfig.usePool) {
                road = room.gameObject;
                ground = room.gameObjectGround;
                room.Clear();
            }
            else {
                if (room.gameObject != null) {
                    Destroy(room.gameObject);
                }
            }
        }
        // Shared point lists and the mine count are reset before the new room is built, so nothing
        // from the old room remains in them.
        GlobalGame.aimPointList.Clear();
        GlobalGame.passPointList.Clear();
        GlobalGame.bossPoint = null;
        GlobalGame.roomDataMineCount = 0;
        GlobalGame.activeMinesList.Clear();

        // Arrows aim at points of the old room, so they are cleared along with it.
        ClearArrowList();

        this.room = new RandomRoom(type, eventT);
        this.room.BuildGameObject(road, ground);

        // Only the first Build creates the player and team. Later builds keep the same MinerInfo
        // objects, move them and reset each one to Stand.
        if (this.player == null) {
            this.player = new MinerInfo(this.room.randomPointInRoom(this.room.roomMain), GlobalData.me);
            AddMiners();
            if (!isFirst) {
                hideMiners(true);
            }
        }
        else {
            this.player.point = this.room.randomPointInRoom(this.room.roomMain);
            this.player.position = this.player.point.position();
            this.player.changeStatus(MinerInfo.MinerStatus.Stand);
            foreach (MinerInfo m in miners) {
                m.point = this.room.randomPointInRoom(this.room.roomMain);
                m.position = m.point.position();
                m.changeStatus(MinerInfo.MinerStatus.Stand);
            }
        }
            
        // The player's start point is activated and the camera is centered on the player, keeping
        // the camera's own z.
        this.player.point.setActive();
        GlobalController.mainCamera.transform.position = new Vector3(player.position.x, player.position.y, GlobalController.mainCamera.transform.position.z);

        hideMiners(false);
        float loadingTime = 0.5f;
        GlobalController.mainUI.UpdateFloorText();
        // Auto battle and the battle button are both turned off on boss maps.
        GlobalController.mainUI.UpdateAutoBattle(type != GlobalConfig.MapType.Boss);
        GlobalController.loadUI.Loading(false, loadingTime, delegate() {
            hideMiners(false);
            GlobalController.mainUI.battleBT.SetActive(type != GlobalConfig.MapType.Boss);

            switch (type) {
                case GlobalConfig.MapType.Boss:
                    GlobalController.mainUI.battleHP.SetActive(true);
                    GlobalController.mainUI.battleHPCurrent.transform.localScale = Vector3.one;

                    // resetBoss starts the countdown straight away, but the remaining time is
                    // shown only after the intro banner's callback sets showDuration.
                    resetBoss();
                    GlobalController.bannerUI.BuildShow(true, delegate() {
                        showDuration = true;
                    }, string.Format(GlobalCSV.Translate("Layer"), GlobalData.user.Layer) + "\n" +  GlobalCSV.Translate("EvilDiamond"));
                    break;
                case GlobalConfig.MapType.Event:
                    GlobalController.bannerUI.Build(
                        string.Format(GlobalCSV.Translate("Layer"), GlobalData.user.Layer)
                        + "\n" + GlobalCSV.Translate(eventT.ToString()));
                    break;
                case GlobalConfig.MapType.Normal:  
                    GlobalController.bannerUI.Build(
                        string.Format(GlobalCSV.Translate("Layer"), GlobalData.user.Layer));
                    break;
            }
            GlobalGame.loading = GlobalGame.LoadType.Not;
        });
    }

    /// <summary>
    /// New miners spawn at the player's current point, and nothing is added while no player exists.
    /// During the SaveMiner stage the new miner is created hidden.
    /// </summary>
    public void AddMiner(MinerData data)
    {
        if (this.player != null) {
            MinerInfo newMiner = new MinerInfo(this.player.point, data);
            this.miners.Add(newMiner);
            if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.SaveMiner) {
                newMiner.gameObject.SetActive(false);
            }
        }
    }

    public void AddMiners()
    {
        for (int i = 0; i < GlobalData.miners.Count; i++) {
            MinerData data = GlobalData.miners[i];
            // Only miners with Team status in the team list are spawned. The player's own data is
            // excluded because player already holds it.
            if (data.statusList[GlobalConfig.teamList] != GlobalConfig.MinerStatusType.Team || data == GlobalData.me) {
                continue;
            }
            AddMiner(data);
        }
    }

    /// <summary>
    /// Matches with Equals and removes only the first match. Returning right after Remove keeps the
    /// foreach from continuing over a changed list, which would throw.
    /// </summary>
    public void RemoveMiner(MinerData data)
    {
        foreach (MinerInfo m in this.miners) {
            if (m.data.Equals(data)) {
                m.Clear();
                this.miners.Remove(m);
                return;
            }
        }
    }

    /// <summary>
    /// Uses the same filter as AddMiners, so it removes the team miners that AddMiners would add
    /// for the current data.
    /// </summary>
    public void RemoveMiners()
    {
        for (int i = 0; i < GlobalData.miners.Count; i++) {
            MinerData data = GlobalData.miners[i];
            if (data.statusList[GlobalConfig.teamList] != GlobalConfig.MinerStatusType.Team || data == GlobalData.me) {
                continue;
            }
            RemoveMiner(data);
        }
    }

    /// <summary>
    /// Starts a boss fight. The duration is battleDurationBase scaled by the CoreHourglass
    /// trinket's quality: with a base of 30 and a scale of 5, 30 × (1 + 5/10) = 45 seconds.
    /// </summary>
    public void resetBoss(bool _showDuration = false)
    {
        bossBattle = true;
        bossDialog = GlobalGame.isStyleBoss();
        showDuration = _showDuration;
        bossDuration = GlobalConfig.battleDurationBase * (1 + GlobalGame.countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.trinketList[GlobalConfig.TrinketType.CoreHourglass].Quality] / 10f);
        bossDurationCurrent = bossDuration;
        if (bossDialog) {
            // Picks copy.Count / 2 team miners at random, rounding down, so 5 miners give 2.
            // Removing each pick from the copy prevents choosing the same miner twice. The player
            // is never picked.
            List<MinerInfo> copy = new List<MinerInfo>();
            copy.AddRange(miners);
            int c = copy.Count / 2;
            for (int i = 0; i < c; i++) {
                MinerInfo picked = copy[Random.Range(0, copy.Count)];
                picked.stoneNow = true;
                copy.Remove(picked);
            }
        }
    }
    
    /// <summary>
    /// When nothing is loading, shows at most one pending event per frame in priority order:
    /// offline reward, skill summary, then the story stage for the current progress. The ticking of
    /// arrows, miners, the boss timer and the skill payout follows, except on a frame where the
    /// offline or skill dialog was just opened, which returns early.
    /// </summary>
    void Update()
    {
        // 游戏流程
        if (GlobalGame.loading == GlobalGame.LoadType.Not) {
            // 离线
            if (offline) {
                // Setting loading to Normal before building the dialog stops later frames from
                // opening it again. The callback pays the reward and clears offline.
                GlobalGame.loading = GlobalGame.LoadType.Normal;
                var offlineString = string.Format(GlobalCSV.Translate("OfflineTip"), GlobalConfig.ValuePowerToString(offlineReward.gold), offlineReward.diamond);
                if (offlineReward.miners.Count > 0) {
                    offlineString += "\n" + string.Format(GlobalCSV.Translate("OfflineTipMiner"), offlineReward.miners.Count);
                    if (offlineReward.minerSell != 0) {
                        offlineString += string.Format(GlobalCSV.Translate("OfflineTipMinerAuto"), offlineReward.minerSell);
                    }
                }
                if (offlineReward.chests.Count > 0) {
                    offlineString += "\n" + string.Format(GlobalCSV.Translate("OfflineTipChest"), offlineReward.chests.Count);
                    if (offlineReward.chestSell != 0) {
                        offlineString += string.Format(GlobalCSV.Translate("OfflineTipChestAuto"), offlineReward.chestSell);
                    }
                }
                if (offlineReward.cave) {
                    offlineString += "\n" + GlobalCSV.Translate("OfflineTipCave");
                }
                GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), offlineString, GlobalConfig.MinerType.Me, delegate() {
                    GlobalGame.loading = GlobalGame.LoadType.Not;
                    GlobalController.dialogUI.gameObject.SetActive(false);

                    GlobalGame.rewardAdd(offlineReward, true);

                    this.offline = false;
                });
                return;
            }
            // 技能结束提示
            else if (isSkillDialog) {
                // The skill reward was already paid slice by slice, so this dialog only reports it
                // and adds nothing.
                GlobalGame.loading = GlobalGame.LoadType.Normal;
                var skillString = string.Format(GlobalCSV.Translate("SkillRewardTip"), GlobalConfig.ValuePowerToString(skillReward.gold), skillReward.diamond);
                if (skillReward.miners.Count > 0) {
                    skillString += "\n" + string.Format(GlobalCSV.Translate("OfflineTipMiner"), skillReward.miners.Count);
                    if (skillReward.minerSell != 0) {
                        skillString += string.Format(GlobalCSV.Translate("OfflineTipMinerAuto"), skillReward.minerSell);
                    }
                }
                if (skillReward.chests.Count > 0) {
                    skillString += "\n" + string.Format(GlobalCSV.Translate("OfflineTipChest"), skillReward.chests.Count);
                    if (skillReward.chestSell != 0) {
                        skillString += string.Format(GlobalCSV.Translate("OfflineTipChestAuto"), skillReward.chestSell);
                    }
                }
                if (skillReward.cave) {
                    skillString += "\n" + GlobalCSV.Translate("OfflineTipCave");
                }
                GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), skillString, GlobalConfig.MinerType.Me, delegate() {
                    GlobalGame.loading = GlobalGame.LoadType.Not;
                    GlobalController.dialogUI.gameObject.SetActive(false);
                    isSkillDialog = false;
                });
                return;
            }
            else {
                // Each stage advances progress only in its last dialog callback, so the next stage
                // is picked up on a later idle frame.
                switch (GlobalData.user.Progress) {
                    case (int)GlobalConfig.ProgressType.Awake:
                        {
                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogAwake1"), GlobalConfig.MinerType.Me, delegate() {
                                GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogAwake2"), GlobalConfig.MinerType.Me, delegate() {
                                    GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogAwake3"), GlobalConfig.MinerType.Me, delegate() {
                                        GlobalController.dialogUI.gameObject.SetActive(false);
                                        GlobalData.UserAddProgress();
                                        GlobalGame.loading = GlobalGame.LoadType.Not;
                                    });
                                });
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.FirstDiamond:
                        {
                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogFirstDiamond1"), GlobalConfig.MinerType.Me, delegate() {
                                GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogFirstDiamond2"), GlobalConfig.MinerType.Me, delegate() {
                                    GlobalController.dialogUI.gameObject.SetActive(false);
                                    GlobalData.UserAddProgress();
                                    GlobalGame.loading = GlobalGame.LoadType.Not;
                                });
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.Upgrade:
                        {
                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogUpgrade1"), GlobalConfig.MinerType.Me, delegate() {
                                GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogUpgrade2"), GlobalConfig.MinerType.Me, delegate() {
                                    GlobalController.dialogUI.gameObject.SetActive(false);
                                    GlobalData.UserAddProgress();
                                    GlobalGame.loading = GlobalGame.LoadType.Not;
                                });
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.FindMiner:
                        {
                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogFindMiner1"), GlobalConfig.MinerType.Me, delegate() {
                                GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogFindMiner2"), GlobalConfig.MinerType.Me, delegate() {
                                    GlobalController.dialogUI.gameObject.SetActive(false);
                                    GlobalData.UserAddProgress();
                                    GlobalGame.loading = GlobalGame.LoadType.Not;
                                });
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.SaveMiner:
                        {
                            // With no miner to talk to, the stage is skipped and Update reruns at
                            // once, so the next stage is handled this same frame. Returning
                            // afterwards keeps the ticking below from running twice.
                            if (talkMiner == null) {
                                GlobalData.UserAddProgress();
                                Update();
                                return;
                            }

                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.NameWithKey(talkMiner.Name), GlobalCSV.Translate("DialogSaveMiner1"), GlobalConfig.MinerType.Gold, delegate() {
                                GlobalController.dialogUI.Build(GlobalCSV.NameWithKey(talkMiner.Name), GlobalCSV.Translate("DialogSaveMiner2"), GlobalConfig.MinerType.Gold, delegate() {
                                    GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogSaveMiner3"), GlobalConfig.MinerType.Me, delegate() {
                                        GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), string.Format(GlobalCSV.Translate("DialogSaveMiner4"), 
                                            GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Common)),
                                            GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Rare)),
                                            GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Epic)),
                                            GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Legendary))), GlobalConfig.MinerType.Me, delegate() {
                                            GlobalController.dialogUI.gameObject.SetActive(false);
                                            GlobalData.UserAddProgress();
                                            GlobalGame.loading = GlobalGame.LoadType.Not;
                                            // After the last SaveMiner dialog the game moves on to
                                            // the next layer.
                                            GlobalGame.GotoNextLayer(false, 1);
                                        });
                                    });
                                });
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.CollectPiece:
                        {
                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), string.Format(GlobalCSV.Translate("DialogCollectPiece"), GlobalGame.pieceDiamondCount), GlobalConfig.MinerType.Me, delegate() {
                                GlobalController.dialogUI.gameObject.SetActive(false);
                                GlobalData.UserAddProgress();
                                GlobalGame.loading = GlobalGame.LoadType.Not;
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.BattleBoss:
                        {
                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogBattleBoss"), GlobalConfig.MinerType.Me, delegate() {
                                GlobalController.dialogUI.gameObject.SetActive(false);
                                GlobalData.UserAddProgress();
                                GlobalGame.loading = GlobalGame.LoadType.Not;
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.DeepFloor:
                        {
                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogDeepFloor"), GlobalConfig.MinerType.Me, delegate() {
                                GlobalController.dialogUI.gameObject.SetActive(false);
                                GlobalData.UserAddProgress();
                                GlobalGame.loading = GlobalGame.LoadType.Not;
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.AskNotification:
                        {
                            GlobalGame.loading = GlobalGame.LoadType.Normal;
                            GlobalController.dialogUI.Build(GlobalCSV.Translate("Me"), GlobalCSV.Translate("DialogAskNotification"), GlobalConfig.MinerType.Me, delegate() {
                                GlobalController.dialogUI.gameObject.SetActive(false);
                                GlobalData.UserAddProgress();
                                GlobalGame.loading = GlobalGame.LoadType.Not;
                                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                                    GlobalTransport.AskForNotifications();
                                }
                            });
                        }
                        break;
                    case (int)GlobalConfig.ProgressType.GuideUpgrade:
                    case (int)GlobalConfig.ProgressType.GuideSkill:
                    case (int)GlobalConfig.ProgressType.GuideBattleBoss:
                        // Guide stages lock the flow without opening a dialog here; nothing in
                        // this method sets loading back to Not for them.
                        GlobalGame.loading = GlobalGame.LoadType.Normal;
                        break;
                }
                // Triggers the battle button's click handlers when auto battle is on and the UI
                // allows a battle, so the normal click path runs.
                if (GlobalConfig.autoBattle && GlobalController.mainUI.isBattleAbleNow() ) {
                    GlobalController.mainUI.battleBT.GetComponent<Button>().onClick.Invoke();
                }
            }
        }
            
        // Decrementing i after RemoveAt keeps the element that shifts into slot i from being
        // skipped.
        for (int i = 0; i < arrows.Count; i++) {
            if (arrows[i].Update()) {
                arrows.RemoveAt(i);
                i--;
            }
        }

        if (this.player != null) {
            this.player.UpdatePlayer(Time.deltaTime);
        }
        foreach (MinerInfo m in miners) {
            m.UpdateMiner(Time.deltaTime, false);
        }

        // The countdown runs only while nothing is loading, so dialogs and transitions pause the
        // boss timer.
        if (bossBattle && GlobalGame.loading == GlobalGame.LoadType.Not) {
            bossDurationCurrent -= Time.deltaTime;
            if (bossDurationCurrent < 0) {
                bossDurationCurrent = 0;
                // 战斗失败
                GlobalGame.BossOver(false);
            }
            if (showDuration) {
                if (bossDurationCurrent == 0) {
                    GlobalController.bannerUI.BuildText(GlobalCSV.Translate("Defeat"));
                }
                else {
                    GlobalController.bannerUI.BuildText(GlobalCSV.Translate("RemainTime") +"\n" + bossDurationCurrent.ToString("f1"));
                }
            }
            // Stone values per style, with c as the remaining and D as the full duration. Stone
            // passes 1 − 2c/D, which turns positive once c drops below D/2. Freeze uses 10, so it
            // turns positive in the last tenth of the fight. Lava uses 5, turning positive in the
            // last fifth, and also adds a per-frame amount that grows with elapsed time.
            switch (GlobalGame.styleWithLayer(0)) {
                case GlobalConfig.StyleType.Stone:
                    {
                        if (this.player != null) {
                            this.player.stoneMiner(1f - bossDurationCurrent * 2 / bossDuration, false, MinerInfo.StoneType.Max);
                        }
                        foreach (MinerInfo m in miners) {
                            // Miners picked by resetBoss get 2 × elapsed seconds, which reaches 1
                            // after half a second.
                            if (m.stoneNow) {
                                m.stoneMiner(2f * (bossDuration - bossDurationCurrent), false, MinerInfo.StoneType.Max);
                            }
                            else {
                                m.stoneMiner(1f - bossDurationCurrent * 2 / bossDuration, false, MinerInfo.StoneType.Max);
                            }
                        }
                    }
                    break;
                case GlobalConfig.StyleType.Freeze:
                    {
                        if (this.player != null) {
                            this.player.stoneMiner(1f - bossDurationCurrent * 10 / bossDuration, false, MinerInfo.StoneType.Max);
                        }
                        foreach (MinerInfo m in miners) {
                            if (m.stoneNow) {
                                m.stoneMiner(2f * (bossDuration - bossDurationCurrent), false, MinerInfo.StoneType.Max);
                            }
                            else {
                                m.stoneMiner(1f - bossDurationCurrent * 10 / bossDuration, false, MinerInfo.StoneType.Max);
                            }
                        }
                    }
                    break;
                case GlobalConfig.StyleType.Lava:
                    {
                        if (this.player != null) {
                            this.player.stoneMiner(Time.deltaTime * (bossDuration - bossDurationCurrent) * 0.1f, false, MinerInfo.StoneType.Add);
                            this.player.stoneMiner(1f - bossDurationCurrent * 5 / bossDuration, false, MinerInfo.StoneType.Max);
                        }
                        foreach (MinerInfo m in miners) {
                            if (m.stoneNow) {
                                m.stoneMiner(2f * (bossDuration - bossDurationCurrent), false, MinerInfo.StoneType.Max);
                            }
                            else {
                                m.stoneMiner(Time.deltaTime * (bossDuration - bossDurationCurrent) * 0.1f, false, MinerInfo.StoneType.Add);
                                m.stoneMiner(1f - bossDurationCurrent * 5 / bossDuration, false, MinerInfo.StoneType.Max);
                            }
                        }
                    }
                    break;
            }
            // The boss HP bar's width follows bossPoint's hpProgress.
            GlobalController.mainUI.battleHPCurrent.transform.localScale = new Vector3(GlobalGame.bossPoint.hpProgress(), 1f, 1f);
        }

        // p is the elapsed fraction of the skill run. At 2.5 of 10 seconds, p = 0.25, so of 8
        // chests ceil(2) = 2 are due and of 30 diamonds ceil(7.5) = 8. Only the part beyond
        // skillRewardLast is paid this frame.
        if (isSkill) {
            skillDurationCurrent += Time.deltaTime;
            // Clamping to skillDuration makes p exactly 1 on the last frame, so the final slice
            // pays the whole remainder before the summary dialog shows.
            if (skillDurationCurrent > skillDuration) {
                skillDurationCurrent = skillDuration;
                isSkill = false;
                isSkillDialog = true;
                GlobalController.bannerUI.BuildShow(false );
                GlobalController.main.Build();
            }

            var p = skillDurationCurrent / skillDuration;
            var skillCha = Mathf.CeilToInt(p * skillReward.chests.Count);
            var skilmin = Mathf.CeilToInt(p * skillReward.miners.Count);
            GlobalConfig.RewardStruct curPorcess = new GlobalConfig.RewardStruct(
                p * skillReward.gold,
                Mathf.CeilToInt(p * skillReward.diamond),
                skillReward.chests.GetRange(0, skillCha),
                skillReward.miners.GetRange(0, skilmin)
            );
            // Chest and miner slices start where the previously paid prefix ended, so none is paid
            // twice. Sell counts are zero, and the cave flag can be set only on the final frame
            // because isSkill was cleared above.
            GlobalConfig.RewardStruct upReward = new GlobalConfig.RewardStruct(
                curPorcess.gold + -skillRewardLast.gold,
                curPorcess.diamond - skillRewardLast.diamond,
                skillReward.chests.GetRange(skillRewardLast.chests.Count, skillCha - skillRewardLast.chests.Count),
                skillReward.miners.GetRange(skillRewardLast.miners.Count, skilmin - skillRewardLast.miners.Count),
                0,
                0,
                !isSkill && skillReward.cave
            );
            skillRewardLast = curPorcess;
            GlobalGame.rewardAdd(upReward, false );

            // The banner shows the digging time covered so far: p times skillTimeValue.
            GlobalController.bannerUI.BuildText(GlobalCSV.Translate("TotalTime") + "\n" + GlobalMath.TimestampToStringMin(GlobalConfig.skillTimeValue * p));
        }
    }

    /// <summary>
    /// Shows or hides every team miner and the player, and resets the player's roadNull to 0 in
    /// both cases.
    /// </summary>
    public void hideMiners(bool hide = true)
    {
        foreach (MinerInfo m in miners) {
            m.gameObject.SetActive(!hide);
        }
        if (this.player != null) {
            this.player.gameObject.SetActive(!hide);
            this.player.roadNull = 0;
        }
    }

    /// <summary>
    /// True only when the player, if any, and every team miner are inactive in the hierarchy; with
    /// no player and no miners it returns true.
    /// </summary>
    public bool isHideMiners() {
        if (this.player != null && this.player.gameObject.activeInHierarchy) {
            return false;
        }
        foreach (MinerInfo m in miners) {
            if (m.gameObject.activeInHierarchy) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the same stone value, particle flag and stone type to the player and every team
    /// miner.
    /// </summary>
    public void stoneMiners(float makeStone = 0f, bool hasParticle = false, MinerInfo.StoneType st = MinerInfo.StoneType.Force)
    {
        if (this.player != null) {
            this.player.stoneMiner(makeStone, hasParticle, st);
        }
        foreach (MinerInfo m in miners) {
            m.stoneMiner(makeStone, hasParticle, st);
        }
    }

    /// <summary>
    /// Clears the stoneNow marks that resetBoss sets, on the player as well as the team.
    /// </summary>
    public void clearMinersFlag()
    {
        if (this.player != null) {
            this.player.stoneNow = false;
        }
        foreach (MinerInfo m in miners) {
            m.stoneNow = false;
        }
    }

    public void exchangeWeapon()
    {
        if (this.player != null) {
            this.player.exchangeWeapon();
        }
        foreach (MinerInfo m in miners) {
            m.exchangeWeapon();
        }
    }

    public void checkMinersSkin()
    {
        if (this.player != null) {
            this.player.BuildSkin(false);
        }
        foreach (MinerInfo m in miners) {
            m.BuildSkin(false);
        }
    }

    // 箭头
    public void ClearArrowList()
    {
        foreach (ArrowInfo a in arrows) {
            a.Clear();
        }
        arrows.Clear();
    }

    /// <summary>
    /// Update ticks the new arrow and drops it when finished; ClearArrowList removes it with the
    /// room.
    /// </summary>
    public void AddArrow(PointInfo aim, MinerInfo attacker)
    {
        arrows.Add(new ArrowInfo(aim, attacker, attacker.stoneValue));
    }

    // The chest the boss guards, opened on a win (GlobalGame.BossOver).
    public ChestData chestData;

    /// <summary>
    /// Covers the screen and builds a map of another kind. The FastTime skill map also starts
    /// the skill run: skillTimeValue seconds of digging, paid out over skillDuration.
    /// </summary>
    public void Exchange(GlobalConfig.MapType type, GlobalConfig.EventType eventT = GlobalConfig.EventType.None)
    {
        // Locks the flow before the loading cover starts; Build's callback later sets it back to
        // Not.
        GlobalGame.loading = GlobalGame.LoadType.Normal;
        if (type == GlobalConfig.MapType.Skill) {
            isSkill = true;
            skillDurationCurrent = 0;
            // The reward for skillTimeValue / 60 minutes is computed once up front and paid in
            // slices by Update.
            skillReward = GlobalGame.rewardForMin(GlobalConfig.skillTimeValue / 60);
            // Reset to empty so that the first frame's slice is the whole portion due so far.
            skillRewardLast = new GlobalConfig.RewardStruct(new ValuePower(0), 0, new List<ChestData>(), new List<MinerData>());
            GlobalController.bannerUI.BuildShow(true);
        }
        GlobalController.loadUI.Loading(true, 1f, delegate() {
            Build(type, false, eventT);
        });
    }
}
