/*
 * Static game-rules hub for a mining game. It holds the shared state that the scene, UI and data
 * layers read: the loading and boss flags, the cells miners can walk to, the pending mechanism
 * points and the quality lookup tables. Mining flows through UpdateRoomDataMineCount, which counts
 * down the room's mines and on the last one calls minesPickedEnd; that either opens a secret room
 * or calls GotoNextLayer. GotoNextLayer, GotoBoss and GotoCave only start from the idle loading
 * state, then schedule scene exchanges on timers. The remaining methods compute miner stats, costs
 * and rewards, change GlobalData records and then refresh the matching GlobalController UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class GlobalGame {

    /// <summary>
    /// Gate for scene transitions. Only Not lets GotoNextLayer, GotoCave and the non-forced
    /// exchangeWeapon proceed; Normal and Win both block them. Win is set while an exchange is
    /// waiting on a 1500 ms timer or a boss-victory animation is running.
    /// </summary>
    public enum LoadType 
    {
        Not,
        Normal,
        Win
    }
    /// <summary>
    /// Starts as Normal, so nothing here can start a transition until some caller sets Not;
    /// upgradeMiner does so at the upgrade guide step.
    /// </summary>
    public static LoadType loading = LoadType.Normal;

    /// <summary>
    /// Boss is set for the whole fight; BossVideo marks that the one revive has been used, which
    /// makes BossOver skip the revive offer on a second defeat.
    /// </summary>
    public enum BossStatusType 
    {
        Not,
        Boss,
        BossVideo
    }
    public static BossStatusType isBoss = BossStatusType.Not;

    /// <summary>
    /// x is an exclusive lower bound and y an inclusive upper bound for a miner's Value. For
    /// example, Rare gives randomMinerData values 26..50, and MinerValueMin/MinerValueMax report 26
    /// and 50.
    /// </summary>
    private static Dictionary<GlobalConfig.QualityType, Vector2> minerValueWithQualityDic = new Dictionary<GlobalConfig.QualityType, Vector2>(){
        {GlobalConfig.QualityType.Common, new Vector2(0, 25)},
        {GlobalConfig.QualityType.Rare, new Vector2(25, 50)},
        {GlobalConfig.QualityType.Epic, new Vector2(50, 75)},
        {GlobalConfig.QualityType.Legendary, new Vector2(75, 100)},
    };
    /// <summary>
    /// Total layer at which each miner type can be rolled by randomMinerData. A value of 0 keeps
    /// the type out of the random pool, so Death only appears through the hasDeath override or the
    /// test flag.
    /// </summary>
    public static Dictionary<GlobalConfig.MinerType, int> minerActiveLayerWithTypeDic = new Dictionary<GlobalConfig.MinerType, int>()
    {
        {GlobalConfig.MinerType.Gold, 1},
        {GlobalConfig.MinerType.Robot, 8},
        {GlobalConfig.MinerType.Giant, 28},
        {GlobalConfig.MinerType.Death, 0},

        {GlobalConfig.MinerType.Troll, 188},
        {GlobalConfig.MinerType.Goblin, 98},
    };

    /// <summary>
    /// Memo for cardCountWithLevel, seeded with level 0 = 1 so the recursion has a base case.
    /// </summary>
    private static Dictionary<int, int> cardCountDic = new Dictionary<int, int>(){
        {0, 1}
    };
    private static Dictionary<int, ValuePower> cardCoinDic = new Dictionary<int, ValuePower>(){
        {0, new ValuePower(1)}
    };
    /// <summary>
    /// Leader-level thresholds read by UpdateTeamCount. Team size is 1 plus the number of
    /// thresholds reached, so the 24 entries allow a team of 1..25.
    /// </summary>
    public static List<int> upgradeTeamCountList = new List<int>()
    {
        5, 10, 20, 35, 50,
        75, 100, 150, 210, 280,
        360, 450, 550, 650, 750,
        850, 1000, 1500, 2000, 3000,
        4000, 5500, 7000, 9999
    };

    /// <summary>
    /// Number of boss pieces per fight. DestoryPieceDiamond stops counting once ChestOpened reaches
    /// it, and the guide step fires on the last piece, index 5.
    /// </summary>
    public static int pieceDiamondCount = 6;
    /// <summary>
    /// Decremented once for each broken mine or piece by UpdateRoomDataMineCount; reaching zero
    /// ends the room.
    /// </summary>
    public static int roomDataMineCount = 0;//0这层生成的矿石数量
    /// <summary>
    /// Multiplier for mine rewards by the mine's own quality. DestoryMine passes it as countScale;
    /// a Legendary gold mine yields ten times a Common one.
    /// </summary>
    public static Dictionary<GlobalConfig.QualityType,int> countScaleOfMineByQuality = new Dictionary<GlobalConfig.QualityType, int>(){
        {GlobalConfig.QualityType.None, 1},
        {GlobalConfig.QualityType.Common, 1},
        {GlobalConfig.QualityType.Rare, 3},
        {GlobalConfig.QualityType.Epic, 6},
        {GlobalConfig.QualityType.Legendary, 10}
    };
    /// <summary>
    /// Also serves as the effect level of cores and trinkets: 0 for an empty slot up to 4 for
    /// Legendary. Callers divide it by 10 or 5 to get fractional bonuses, so Legendary means +40%
    /// or +80%.
    /// </summary>
    public static Dictionary<GlobalConfig.QualityType,int> countScaleOfCoreByQuality = new Dictionary<GlobalConfig.QualityType, int>(){
        {GlobalConfig.QualityType.None, 0},
        {GlobalConfig.QualityType.Common, 1},
        {GlobalConfig.QualityType.Rare, 2},
        {GlobalConfig.QualityType.Epic, 3},
        {GlobalConfig.QualityType.Legendary, 4}
    };
    /// <summary>
    /// Multiplier applied in collectItem when an item's value is added to the user's permanent
    /// attack or gold buff.
    /// </summary>
    public static Dictionary<GlobalConfig.QualityType, int> countScaleOfItemByQuality = new Dictionary<GlobalConfig.QualityType, int>()
    {
        {GlobalConfig.QualityType.None, 1},
        {GlobalConfig.QualityType.Common, 1},
        {GlobalConfig.QualityType.Rare, 3},
        {GlobalConfig.QualityType.Epic, 10},
        {GlobalConfig.QualityType.Legendary, 30}
    };

    /// <summary>
    /// Paired index for index with aimPointList. minesPickedEnd takes element 0 of both together,
    /// so the two lists must be kept the same length.
    /// </summary>
    public static List<PointInfo> passPointList = new List<PointInfo>();//机关的通过点
    public static List<PointInfo> aimPointList = new List<PointInfo>();
    /// <summary>
    /// Boss cell for the current fight. BossOver breaks its chestList and the point itself, then
    /// punches it for feedback.
    /// </summary>
    public static PointInfo bossPoint;

    /// <summary>
    /// Cells miners can still target. addPointInfoActive keeps it free of duplicates, and
    /// getPointInfoNearest sorts a copy of it.
    /// </summary>
    public static List<PointInfo> activeMinesList = new List<PointInfo>();//可通行的格子列表

    /// <summary>
    /// Leader level needed for each skill, read by hasSkill. A skill missing from this table makes
    /// the dictionary indexer throw.
    /// </summary>
    public static Dictionary<GlobalConfig.SkillType, int> skillUnlockLevelDic = new Dictionary<GlobalConfig.SkillType, int>()
    {
        {GlobalConfig.SkillType.Dig, 2},
        {GlobalConfig.SkillType.Craze, 30},
        {GlobalConfig.SkillType.FastTime, 80}
    };

    /// <summary>
    /// Remembered so that GotoCave never rolls the same event type twice in a row.
    /// </summary>
    public static GlobalConfig.EventType LastCaveEventType = GlobalConfig.EventType.None;

#region layer
    /// <summary>
    /// 矿工进入下一层.
    /// </summary>
    public static bool GotoNextLayer(bool next = true, int layer = 1)
    {
        // Refuses while any transition is running. Boss-exit paths briefly set loading to Not
        // around their call so that this gate lets them through.
        if (loading != LoadType.Not)
        {
            return false;
        }
        // Any boss state is cleared as soon as the gate passes, on both branches.
        isBoss = BossStatusType.Not;

        if (next)
        {
            // The two guide checks run in order, so a value the first one advances can also match
            // the second in the same call.
            if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.EndBattleBoss)
            {
                GlobalData.user.Progress += 1;
            }
            if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.EndDeepFloor)
            {
                GlobalData.user.Progress += 1;
            }

            GlobalController.main.checkMinersSkin();
            GlobalController.minersUI.UpdateWithLayerAdd();
            // Set before the loading screen opens so that repeated stair taps are refused until
            // the build finishes and something resets the flag.
            loading = LoadType.Normal;
            // Build runs only in the loading-screen callback, after the 1-second animation, so the
            // map changes under the covered screen.
            GlobalController.loadUI.Loading(true, 1f, () => {
                GlobalController.main.Build(GlobalConfig.MapType.Normal, true);
            });
        }
        else
        {
            // layer 1 comes from minesPickedEnd when a room is cleared: music is muted and the
            // exchange waits 1500 ms while loading is Win. Any other value, 0 from the boss-exit
            // paths, exchanges at once.
            if (layer == 1)
            {
                loading = LoadType.Win;
                GlobalAudio.BGMVolume(0);
                GlobalTimers.AddTimer(() => {
                    GlobalController.main.Exchange(GlobalConfig.MapType.Normal);
                }, 1500);
            }
            else
            {
                GlobalController.main.Exchange(GlobalConfig.MapType.Normal);
            }
        }
        // True only means the gate passed. The actual move happens later through the loading
        // callback or a timer.
        return true;
    }

    //boss战.
    public static bool GotoBoss()
    {
        // During the boss guide step the gate is bypassed, so the tutorial boss can start even
        // while loading is not Not.
        if (loading != LoadType.Not && GlobalData.user.Progress != (int)GlobalConfig.ProgressType.GuideBattleBoss)
        {
            return false;    
        }
        // Win keeps every other transition blocked until BossOver resets loading.
        loading = LoadType.Win;
        isBoss = BossStatusType.Boss;
        if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.GuideBattleBoss)
        {
            GlobalData.user.Progress += 1;
        }
        // Resets the boss-piece counter that DestoryPieceDiamond uses for each fight.
        GlobalData.user.ChestOpened = 0;
        GlobalData.UpdateUser();

        GlobalAudio.BGMVolume(0);
        // The exchange to the boss map waits 1500 ms after the music fades, the same delay used
        // for the layer and cave exchanges.
        GlobalTimers.AddTimer(() => {
            GlobalController.main.Exchange(GlobalConfig.MapType.Boss);        
        }, 1500);

        return true;
    }

    //boss战胜利或失败.
    public static void BossOver(bool win)
    {
        // Repeated win or loss reports are ignored once bossBattle has been cleared by the first
        // one.
        if (!(GlobalController.main.bossBattle))
        {
            return;
        }
        GlobalController.main.clearMinersFlag();
        GlobalAudio.BGMVolume(0);

        if (win)
        {
            // Victory path: miners are stopped, the banner and sound play, and the boss HP bar is
            // hidden before the reward sequence.
            GlobalController.main.stoneMiners(0, true, MinerInfo.StoneType.Force);
            GlobalAudio.playSound (GlobalAudio.SoundType.SoundType_Victory);
            GlobalController.bannerUI.BuildText(GlobalCSV.Translate("Victory"));
            GlobalController.main.bossBattle = false;
            GlobalController.mainUI.battleHP.SetActive(false);

            // isStyleBoss reads user.Layer, so it is evaluated before GlobalData.UserAddLayer
            // runs; the core reward depends on the layer the fight happened on.
            bool addCore = isStyleBoss();
            if (addCore)
            {
                GlobalData.user.CoreCount += 1;
                GlobalData.UpdateUser();
            }
            GlobalData.UserAddLayer();

            // Holds transitions off while the tick timer breaks pieces and plays the reward.
            loading = LoadType.Win;

            // diamondList is the point's own chestList object, so each RemoveAt below also empties
            // bossPoint.chestList. The boss point is appended so that it breaks last.
            List<PointInfo> diamondList = bossPoint.chestList;
            diamondList.Add(bossPoint);
            // One tick breaks each piece of the boss and the last tick opens the reward once.
            int timerCount = diamondList.Count + 1;
            // Repeats every 100 ms, timerCount times. With 3 pieces plus the boss, the list holds
            // 4 entries and timerCount is 5: ticks 1..4 each destroy one entry and punch the boss,
            // and tick 5 finds the list empty and plays the reward branch once.
            GlobalTimers.AddTimer(() => {
                if (diamondList.Count > 0 && timerCount > 1)
                {
                    diamondList[0].Destory();
                    diamondList.RemoveAt(0);

                    if (GlobalConfig.effect != GlobalConfig.EffectType.Low)
                    {
                        GlobalAudio.playSound (GlobalAudio.SoundType.SoundType_Pick);
                        bossPoint.DOPunch();
                    }
                }
                else
                {
                    GameObject gc;
                    // Style-boss reward: a core chest UI is spawned at the centre of the main UI
                    // with the open particle.
                    if (addCore)
                    {
                        gc = PoolController.Spawn("Prefabs/coreChestGet");
                        gc.transform.SetParent(GlobalController.mainUI.transform.parent, false);
                        gc.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                        GlobalController.mainUI.ParticleUI.Build("Prefabs/particleCoreChestOpen", gc.GetComponent<RectTransform>());
                        // Non-pooled instances animate through a bool and have their sprites
                        // converted to UI; pooled instances replay through a trigger.
                        if (!GlobalConfig.usePool)
                        {
                            gc.GetComponent<Animator>().SetBool("AnimationBool", true);
                            GlobalController.exchangeSpriteToUI(gc, null);
                        }
                        else
                        {
                            gc.GetComponent<Animator>().SetTrigger("AnimationTrigger");
                        }
                        // Target height is 0.56 of the ancestor rect's height measured from its
                        // centre, i.e. 0.06 of the height above centre. For a height of 1000 that
                        // is 560 − 500 = 60.
                        float topY = GlobalController.goldUI.goldIcon.transform.parent.parent.parent.GetComponent<RectTransform>().rect.height * 0.56f - GlobalController.goldUI.goldIcon.transform.parent.parent.parent.GetComponent<RectTransform>().rect.height / 2;

                        if (!GlobalConfig.usePool)
                        {
                            // After 1 s the chest rises so that its bottom sits its own height
                            // below topY. When the tween finishes, a child RectTransform becomes
                            // the fly-in animation target, the chest self-destroys after 2 s and
                            // the core counter refreshes.
                            GlobalTimers.AddTimer(() => {
                                gc.GetComponent<RectTransform>().DOAnchorPosY(topY - gc.GetComponent<RectTransform>().sizeDelta.y, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                                    GameObject animatorCore = new GameObject("animatorCore");
                                    animatorCore.transform.SetParent(gc.transform, false);
                                    animatorCore.AddComponent<RectTransform>();
                                    gc.GetComponent<AfterUIAnimation>().DestoryTime = 2.0f;
                                    gc.GetComponent<AfterUIAnimation>().AnimationIn = animatorCore.GetComponent<RectTransform>();
                                    gc.GetComponent<AfterUIAnimation>().startDestory(true);
                                    GlobalController.eventsUI.RefreshCore();
                                });
                            }, 1000, 0, 1);
                        }
                        else
                        {
                            // Pooled path splits the same sequence across timers: the rise at 1000
                            // ms, then at 1500 ms a child target is made and, after the trigger
                            // clip's length in ms, the icon flies to the counter with RefreshCore
                            // as its completion.
                            GlobalTimers.AddTimer(() => {
                                    gc.GetComponent<RectTransform>().DOAnchorPosY(topY - gc.GetComponent<RectTransform>().sizeDelta.y, 0.5f).SetEase(Ease.InBack);
                            }, 1000, 0, 1);
                            GlobalTimers.AddTimer(() => {
                                    GameObject animatorCore = new GameObject("animatorCore");
                                    RectTransform rt = animatorCore.AddComponent<RectTransform>();
                                    rt.SetParent(gc.transform, false);
                                    GlobalTimers.AddTimer(() => {
                                        GlobalController.goldUI.buildIconAnimation(animatorCore, true, 0, GlobalController.eventsUI.RefreshCore, gc);
                                    }, gc.GetComponent<Animator>().GetTime("AnimationTrigger") * 1000, 0, 1);
                            }, 1500, 0, 1);
                            // Kept on eventsUI so the core counter can drive this chest's animator
                            // later.
                            GlobalController.eventsUI.animatorCore = gc.GetComponent<Animator>();
                        }
                    }
                    else
                    {
                        if (!GlobalConfig.usePool)
                        {
                            // Normal reward reuses the chest already under topRectDuang. Pooled
                            // instances carry a different object name, hence the two lookups.
                            gc = GlobalController.loadUI.topRectDuang.transform.FindChild("ChestNormal").gameObject;
                        }
                        else
                        {
                            gc = GlobalController.loadUI.topRectDuang.transform.FindChild("ChestNormal_pooled(Clone)").gameObject;
                        }
                        // Moves it to last among its siblings so it is drawn above them.
                        gc.transform.SetAsLastSibling();

                        string particleName = "ParticleChestOpenNext";
                        // Chest quality picks the open particle; Common and any other value keep
                        // the default name.
                        switch(GlobalController.main.chestData.Quality)
                        {
                            case (int)GlobalConfig.QualityType.Rare:
                                particleName = "ParticleChestOpenNextRare";
                                break;
                            case (int)GlobalConfig.QualityType.Epic:
                                particleName = "ParticleChestOpenNextEpic";
                                break;
                            case (int)GlobalConfig.QualityType.Legendary:
                                particleName = "ParticleChestOpenNextLegendary";
                                break;
                        }
                        GlobalController.mainUI.ParticleUI.Build("Prefabs/" + particleName, GlobalController.mainUI.transform);

                        // Runs once after the Open clip's length in ms. Non-pooled chests drop off
                        // screen to y −500 and are destroyed; pooled ones play Close and are
                        // released after 0.5 s.
                        GlobalTimers.AddTimer(() => {
                            if (!GlobalConfig.usePool)
                            {
                                gc.GetComponent<RectTransform>().DOAnchorPosY(-500, 0.4f).SetEase(Ease.InBack).OnComplete(()=>{
                                    if (!GlobalConfig.usePool)
                                    {
                                        UnityEngine.Object.Destroy(gc);
                                    }
                                });
                            }
                            else
                            {
                                diamondList.Add(bossPoint);
                                diamondList.ForEach(p => p.Destory());
                                gc.GetComponent<Animator>().SetBool("Close", true);
                                gc.transform.DestoryAlone(0.5f);
                            }
                        }, gc.GetComponent<Animator>().GetTime("Open") * 1000, 0, 1);
                    }
                    // Loading goes to Normal right away. At 1400 ms it is set to Not only long
                    // enough for GotoNextLayer(false, 0) to pass its gate, then back to Normal.
                    loading = LoadType.Normal;
                    GlobalTimers.AddTimer(new Action(() => {
                        // Hides the victory banner 700 ms after the reward starts.
                        GlobalController.bannerUI.BuildShow(false, null, null);
                        }), 700, 0, 1);
                    GlobalTimers.AddTimer(() => {
                        loading = LoadType.Not;
                        // layer 0 makes GotoNextLayer exchange straight away instead of waiting
                        // another 1500 ms.
                        GotoNextLayer(false,0);
                        loading = LoadType.Normal;
                        GlobalController.mainUI.battleHP.SetActive(false);
                    }, 1400, 0, 1);
                }
            }, 100, 0, timerCount);
            // First punch happens immediately, before the first 100 ms tick.
            if (GlobalConfig.effect != GlobalConfig.EffectType.Low)
            {
                bossPoint.DOPunch();
            }
        }
        else
        {
            // Revive is offered only on the first defeat of a fight (not after a BossVideo revive)
            // and never in auto battle; otherwise the else branch exits straight away.
            if(isBoss != BossStatusType.BossVideo && !GlobalConfig.autoBattle)
            {
                loading = LoadType.Normal;
                GlobalAudio.playSound (GlobalAudio.SoundType.SoundType_Defeat);
                GlobalController.main.bossBattle = false;
                GlobalController.main.stoneMiners(1, false, MinerInfo.StoneType.Force);
                // Revive price grows with depth: 10 diamonds per total layer, so layer 37 costs
                // 370.
                int diamondCount = 10 * GlobalData.user.LayerAll();
                // The first callback handles accepting, with isVideo telling a video revive from a
                // paid one; the second handles declining. The tip object is kept so that its
                // buttons can be adjusted below.
                GameObject tipObject = GlobalTips.addTip(GlobalCSV.Translate("ReviveTip"), diamondCount.ToString(), (GameObject g, bool isVideo) => {
                    loading = LoadType.Normal;
                    if (isVideo)
                    {
                        // When a sale build shows ad notices, an explanatory tip appears first and
                        // its OK closes both tips before the ad. Otherwise the ad plays only if
                        // one is loaded, and the revive tip stays open if not.
                        if (GlobalConfig.IsForSale && GlobalConfig.IsShowADTip)
                        {
                            GlobalTips.addTip(GlobalCSV.Translate("ADReborn") + "\n" + GlobalCSV.Translate("AD"), GlobalCSV.Translate("OK"), (GameObject gg, bool isvideo2) => {
                                GlobalTips.removeTip(gg);
                                GlobalTips.removeTip(g);
                                ShowADReborn();
                            }, true);
                        }
                        else
                        {
                            if (GlobalAD.IsLoaded())
                            {
                                ShowADReborn();
                                GlobalTips.removeTip(g);
                            }
                        }
                    }
                    else
                    {
                        // With too few diamonds nothing happens and the tip stays open for another
                        // choice.
                        if (GlobalData.user.Diamond >= diamondCount)
                        {
                            GlobalData.UserAddDiamond (-diamondCount);
                            GlobalController.goldUI.UpdateDiamond (-diamondCount);
                            GlobalController.animationUI.animationCountText (new ValuePower(-diamondCount), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);

                            // Fight resumes, so the transition gate is reopened.
                            loading = LoadType.Not;

                            GlobalTips.removeTip(g);

                            // Boss is reset and miners restarted, and BossVideo records that the
                            // revive is spent. The video path in ShowADReborn does the same.
                            GlobalController.main.resetBoss (true);
                            GlobalController.main.stoneMiners(0, true, MinerInfo.StoneType.Force);
                            isBoss = BossStatusType.BossVideo;
                            GlobalAudio.BGMVolume(1);
                        }
                    }
                }, true, (GameObject g) => {
                    // Declining closes the tip and runs the same exit as any other defeat: banner
                    // hidden at 700 ms, then at 1400 ms miners are restored and the layer is
                    // rebuilt through GotoNextLayer(false, 0).
                    GlobalTips.removeTip(g);
                    GlobalAudio.playSound (GlobalAudio.SoundType.SoundType_Defeat);
                    GlobalTimers.AddTimer(() => {
                        GlobalController.bannerUI.BuildShow(false, null, null);
                    }, 700, -1, 1);
                    GlobalTimers.AddTimer(() => {
                        GlobalController.main.stoneMiners(0, false, MinerInfo.StoneType.Force);
                        loading = LoadType.Not;
                        GotoNextLayer(false,0);
                        loading = LoadType.Normal;
                        GlobalController.mainUI.battleHP.SetActive(false);
                    }, 1400, -1, 1);
                }, true, true);
                // Tapping the mask cannot dismiss the tip; one of the two buttons must be chosen.
                tipObject.GetComponent<TipUI>().maskReturnButton.GetComponent<Button>().interactable = false;
                if(diamondCount.ToString().Length > 4)
                {
                    // Long prices shrink the button font by 5 per digit beyond four: 5 digits
                    // gives 35, 6 gives 30, and from 8 digits it stays at 20.
                    tipObject.GetComponent<TipUI>().buttonText.GetComponent<Text>().fontSize = Mathf.Max(20, 40 - (diamondCount.ToString().Length - 4) * 5);
                }
            }
            else
            {
                // Second defeat or auto battle: auto battle is switched off and the same timed
                // exit runs without any revive offer.
                GlobalConfig.autoBattle = false;
                    loading = LoadType.Normal;
                GlobalController.main.bossBattle = false;
                GlobalController.main.stoneMiners(1, false, MinerInfo.StoneType.Force);
                GlobalAudio.playSound (GlobalAudio.SoundType.SoundType_Defeat);
                GlobalTimers.AddTimer(() => {
                    GlobalController.bannerUI.BuildShow(false, null, null);
                }, 700, -1, 1);
                GlobalTimers.AddTimer(() => {
                    GlobalController.main.stoneMiners(0, false, MinerInfo.StoneType.Force);
                    loading = LoadType.Not;
                    GotoNextLayer(false,0);
                    loading = LoadType.Normal;
                    GlobalController.mainUI.battleHP.SetActive(false);
                }, 1400, -1, 1);
            }
        }
    }
    static private void ShowADReborn()
    {
        // Does nothing when no ad is loaded. Callers have already removed or kept their tips
        // accordingly.
        if (GlobalAD.IsLoaded())
        {
            Umeng.Analytics.Event("mVideoHp");
            // A finished ad revives exactly like paying diamonds; a failed or skipped ad runs the
            // normal defeat exit.
            GlobalAD.Show((bool success) => {
                        if(success)
                        {
                            loading = LoadType.Not;
                            GlobalController.main.resetBoss(true);
                            GlobalController.main.stoneMiners(0, true, MinerInfo.StoneType.Force);
                            isBoss = BossStatusType.BossVideo;
                            GlobalAudio.BGMVolume(1);
                        }
                        else
                        {
                            GlobalAudio.playSound (GlobalAudio.SoundType.SoundType_Defeat);
                            GlobalTimers.AddTimer(() => {
                                GlobalController.bannerUI.BuildShow(false, null, null);
                            }, 700, -1, 1);
                            GlobalTimers.AddTimer(() => {
                                GlobalController.main.stoneMiners(0, false, MinerInfo.StoneType.Force);
                                loading = LoadType.Not;
                                GotoNextLayer(false,0);
                                loading = LoadType.Normal;
                                GlobalController.mainUI.battleHP.SetActive(false);
                            }, 1400, -1, 1);
                        }
                    });
            
        }
    }
    /// <summary>
    /// 进入下层按钮.
    /// </summary>
    public static void GoInToStair()
    {
        // Only when the miners are hidden; GotoNextLayer then also applies its loading gate.
        if (GlobalController.main.isHideMiners())
        {
            GotoNextLayer(true, 1);
        }
    }

#endregion

#region 挖掘矿石

    /// <summary>
    /// 每层的矿石为在此权重表中随机获得.
    /// </summary>
    public static GlobalConfig.MineType randomMineTypeWithLayerAndBuff()
    {
        // The table is rebuilt on each call and does not read layer or buffs. Weights 25, 30 and 1
        // add up to 56, which GlobalMath.randomWeight draws from.
        List<GlobalConfig.MineStruct> gameMineList = new List<GlobalConfig.MineStruct>();
        GlobalConfig.MineStruct mineStruct = new GlobalConfig.MineStruct(25, GlobalConfig.MineType.Dirt);
        gameMineList.Add(mineStruct);
        mineStruct = new GlobalConfig.MineStruct(30, GlobalConfig.MineType.Gold);
        gameMineList.Add(mineStruct);
        mineStruct = new GlobalConfig.MineStruct(1, GlobalConfig.MineType.Diamond);
        gameMineList.Add(mineStruct);
        return GlobalMath.randomWeight(gameMineList).Type;
    }

    /// <summary>
    /// 推算过几层上楼梯,1层两条路，2层三条路，以此类推,在椭圆形地块上推算地道图.
    /// </summary>
    public static int countOfMapWithLayer(GlobalConfig.EventType eventType)
    {
        // During the early guide every map has 2 rooms.
        if (GlobalData.user.Progress <= (int)GlobalConfig.ProgressType.SaveMiner)
        {
            return 2;
        }
        switch(eventType)
        {
            case GlobalConfig.EventType.None:
            case GlobalConfig.EventType.DiamondWorld:
            case GlobalConfig.EventType.GoldWorld:
                // Normal, diamond and gold worlds grow by one room every 5 total layers from a
                // base of 10, capped at 40. Layer 23 gives 10 + ceil(4.6) = 15; from layer 146 the
                // cap applies. Every other event map has 3.
                return Mathf.Min(10 + Mathf.CeilToInt(GlobalData.user.LayerAll() / 5f), 40);
            default:
                return 3;
        }
    }
#endregion
    
#region Miner.

    /// <summary>
    /// 获取矿工的攻击力.
    /// </summary>
    public static ValuePower minerAttackWithMinerData(MinerData data, bool addBuff = false, bool isBoss = false)
    {
        //防止英雄传奇出现野人,类型是通用的话,类型改为当前的武器类型.
        GlobalConfig.MinerType type = (GlobalConfig.MinerType)(data.Type == (int)GlobalConfig.MinerType.Me ? GlobalData.user.Weapon : data.Type);
        // Base is the level itself, with level 0 treated as 1, and it is multiplied by level − 1,
        // with a floor of 1. Level 1 gives 1 × 1 and level 5 gives 5 × 4 = 20.
        ValuePower result = new ValuePower(data.Level == 0 ? 1 : data.Level);
        ValuePower level = new ValuePower(data.Level > 1 ? data.Level - 1 : 1);
        // Quality factor is Q + 1 + Q × Star; Q 2 with Star 1 gives 2 + 1 + 2 = 5.
        float quality = (float)(data.Quality + 1 + data.Quality * data.Star);
        if (data.Type == (int)GlobalConfig.MinerType.Me)
        {
           
            // The leader uses the equipped weapon: a weapon type of 0 fixes the factor at 6, and
            // any other weapon adds 3.
            if((int)type == 0)
            {
                quality = 6.0f;
            }
            else
            {
                quality += 3.0f;
            }
        }

        if(addBuff)
        {
            // Type multipliers apply only to buffed values: Death ×3, Giant ×3.2, Troll ×0.8,
            // Goblin ×3.5; other types keep the factor unchanged.
            if(type == GlobalConfig.MinerType.Death)
            {
                quality *= 3f;
            }
            else if(type == GlobalConfig.MinerType.Giant)
            {
                quality *= 3.2f;
            }
            else if(type == GlobalConfig.MinerType.Troll)
            {
                quality *= 0.8f;
            }
            else if(type == GlobalConfig.MinerType.Goblin)
            {
                quality *= 3.5f;
            }

            float coreAttackFloat = 1;
            // Equipped cores raise every miner's attack, whatever the miner's type: CoreTroll by
            // level/10 and CoreGiant by level/5. A Legendary (level 4) CoreGiant gives ×1.8.
            if (GlobalData.user.Weapon == (int)GlobalConfig.WeaponType.CoreTroll)//巨魔核心给攻击加成。 
            {
                coreAttackFloat *= 1 + countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.weaponList[GlobalConfig.WeaponType.CoreTroll].Quality] / 10.0f;
            }
            else if (GlobalData.user.Weapon == (int)GlobalConfig.WeaponType.CoreGiant)//巨人之心核心给攻击加成。 
            {
                coreAttackFloat *= 1 + countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.weaponList[GlobalConfig.WeaponType.CoreGiant].Quality] / 5.0f;
            }

            if(isBoss)
            {
                // Against a boss the DiamondExtraDamage item multiplier is added to the product.
                // Item and active-buff multipliers are each 1 when nothing applies.
                result *= level * (quality * valueWithBuffItem(GlobalConfig.ItemBuffType.AttackAll) * valueWithBuff(GlobalConfig.BuffType.AttackAll) * coreAttackFloat * valueWithBuffItem(GlobalConfig.ItemBuffType.DiamondExtraDamage));
            }
            else
            {
                result *= level * (quality * valueWithBuffItem(GlobalConfig.ItemBuffType.AttackAll) * valueWithBuff(GlobalConfig.BuffType.AttackAll) * coreAttackFloat);
            }
        }
        else
        {
            // Unbuffed result is base × level factor × quality; level 5 with quality factor 5
            // gives 5 × 4 × 5 = 100.
            result *= level * quality;
        }
        return result;
    }
    /// <summary>
    /// 获取矿工的行走速度.
    /// </summary>
    public static float minerWalkSpeedWithMinerData(MinerData data)
    {
        //防止英雄传奇出现野人,类型是通用的话,类型改为当前的武器类型.
        GlobalConfig.MinerType type = (GlobalConfig.MinerType)(data.Type == (int)GlobalConfig.MinerType.Me ? GlobalData.user.Weapon : data.Type);
        // 10 is the speed for any type not listed below.
        float result = 10.0f;
        switch(type)
        {
            case GlobalConfig.MinerType.Gold:
                result = 9.5f;
                break;
            case GlobalConfig.MinerType.Robot:
                // Robots gain their star percentage: star 3 looks up 50, so 10.5 × 1.5 = 15.75.
                // Below star 2 the lookup gives 0 and the speed stays at 10.5.
                result = 10.5f * (1 + minerValueStarWithMinerData(data, -1) / 100.0f);
                break;
            case GlobalConfig.MinerType.Giant:
                result = 9.0f;
                break;
            case GlobalConfig.MinerType.Death:
                result = 10.0f * 1.5f;
                break;
            case GlobalConfig.MinerType.Goblin:
                result = 9.5f;
                break;
            case GlobalConfig.MinerType.Troll:
                result = 10.0f;
                break;
        }

        // Speeds up every miner, not only Death, while the CoreDeath core is equipped; an Epic
        // level of 3 gives ×1.3.
        if (GlobalData.user.Weapon == (int)GlobalConfig.WeaponType.CoreDeath)//死神之灵核心给死神之镰星级加成。 
        {
            result *= 1 + countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.weaponList[GlobalConfig.WeaponType.CoreDeath].Quality] / 10.0f;
        }

        // Item walk speed, active walk-speed buffs and the Craze buff multiply together; each is 1
        // when absent.
        return result * valueWithBuffItem(GlobalConfig.ItemBuffType.WalkSpeed) * valueWithBuff(GlobalConfig.BuffType.WalkSpeed) * valueWithBuff(GlobalConfig.BuffType.Craze);
    }
    /// <summary>
    /// 获取矿工的攻击速度.
    /// </summary>
    public static float minerAttackSpeedWithMinerData(MinerData data)
    {
        //防止英雄传奇出现野人,类型是通用的话,类型改为当前的武器类型.
        GlobalConfig.MinerType type = (GlobalConfig.MinerType)(data.Type == (int)GlobalConfig.MinerType.Me ? GlobalData.user.Weapon : data.Type);
        float result = 10.0f;
        switch(type)
        {
            case GlobalConfig.MinerType.Gold:
                result = 10.0f;
                break;
            case GlobalConfig.MinerType.Robot:
                // Robot attack speed uses the miner's rolled Value as a percentage, not its star:
                // Value 40 gives 14.
                result = 10.0f * (1 + data.Value / 100.0f);
                break;
            case GlobalConfig.MinerType.Giant:
                result = 4.0f;
                break;
            case GlobalConfig.MinerType.Goblin:
                result = 4.0f;
                break;
            case GlobalConfig.MinerType.Death:
                // Death's slow base of 2 is raised by its star percentage: star 4 gives 2 × 1.6 =
                // 3.2.
                result = 2.0f * (1 + minerValueStarWithMinerData(data, -1) / 100.0f);
                break;
            case GlobalConfig.MinerType.Troll:
                result = 8.0f;
                break;
        }

        if (GlobalData.user.Weapon == (int)GlobalConfig.WeaponType.CoreRobot)//机械人之心核心给机器人攻击速度加成。 
        {
            // CoreRobot speeds up every miner by level/10. CoreGiant slows every miner by
            // level/10, so Legendary gives ×0.6; this matches the second percentage shown for it
            // in coreDataToString.
            result *= 1 + countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.weaponList[GlobalConfig.WeaponType.CoreRobot].Quality] / 10.0f;
        }
        else if (GlobalData.user.Weapon == (int)GlobalConfig.WeaponType.CoreGiant)//凝神之镰核心给凝神之镰攻速减成。 
        {
            result *= 1 - countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.weaponList[GlobalConfig.WeaponType.CoreGiant].Quality] / 10.0f;
        }

        // Final speed is multiplied by the item and buff attack-speed values and the Craze buff,
        // as walk speed is.
        return result * valueWithBuffItem(GlobalConfig.ItemBuffType.AttackSpeed) * valueWithBuff(GlobalConfig.BuffType.AttackSpeed) * valueWithBuff(GlobalConfig.BuffType.Craze);
    }
    /// <summary>
    /// 获取矿工的攻击范围.
    /// </summary>
    public static float minerAttackRangeWithMinerData(MinerData data)
    {
        //防止英雄传奇出现野人,类型是通用的话,类型改为当前的武器类型.
        GlobalConfig.MinerType type = (GlobalConfig.MinerType)(data.Type == (int)GlobalConfig.MinerType.Me ? GlobalData.user.Weapon : data.Type);
        // 0 means melee; only Giant and Goblin get ranged reach.
        float result = 0;
        switch(type)
        {
            //giant:远程1.2.
            case GlobalConfig.MinerType.Giant:
                // Range is a fraction of room width: with a room width of 200, Giant reaches 2.4
                // and Goblin 5.
                result = GlobalConfig.roomWidth / 100.0f * 1.2f;
                break;
            //goblin:远程2.5.
            case GlobalConfig.MinerType.Goblin:
                result = GlobalConfig.roomWidth / 100.0f * 2.5f;
                break;
        }
        return result;
    }

    /// <summary>
    /// Star-dependent bonus looked up per type. Star 2..4 each have an entry, and any other star,
    /// including 0, 1 or -1 after substitution, uses the default. Callers use it as a reward
    /// multiplier (Gold, Goblin, Giant, Troll) or as a percentage (Robot, Death).
    /// </summary>
    public static float minerValueStarWithMinerData(MinerData data, int star = -1)
    {
        //防止英雄传奇出现野人,类型是通用的话,类型改为当前的武器类型.
        GlobalConfig.MinerType type = (GlobalConfig.MinerType)(data.Type == (int)GlobalConfig.MinerType.Me ? GlobalData.user.Weapon : data.Type);
        // -1 means "use the miner's own star", which lets callers ask about another star value.
        if (star == -1)
        {
            star = data.Star;
        }
        // Types not listed, including a weapon type of 0, return 1.
        float result = 1;
        switch(type)
        {
            case GlobalConfig.MinerType.Gold:
            case GlobalConfig.MinerType.Goblin:
                switch(star)
                {
                    case 2:
                        result = 3;
                        break;
                    case 3:
                        result = 4;
                        break;
                    case 4:
                        result = 5;
                        break;
                    default:
                        result = 2;
                        break;
                }
                break;
            case GlobalConfig.MinerType.Robot:
            case GlobalConfig.MinerType.Death:
                switch(star)
                {
                    case 2:
                        result = 40;
                        break;
                    case 3:
                        result = 50;
                        break;
                    case 4:
                        result = 60;
                        break;
                    default:
                        // Robot and Death get no bonus below star 2, so their speed formulas fall
                        // back to the bare base values.
                        result = 0;
                        break;
                }
                break;
            case GlobalConfig.MinerType.Giant:
                switch(star)
                {
                    case 2:
                        result = 2;
                        break;
                    case 3:
                        result = 3;
                        break;
                    case 4:
                        result = 4;
                        break;
                    default:
                        result = 1;
                        break;
                }
                break;
            case GlobalConfig.MinerType.Troll:
                switch(star)
                {
                    case 2:
                        result = 4;
                        break;
                    case 3:
                        result = 5;
                        break;
                    case 4:
                        result = 6;
                        break;
                    default:
                        result = 2;
                        break;
                }
                break;
            }
        return result;
    }

    public static float minerScaleWithMinerData(MinerData data)
    {
        //防止英雄传奇出现野人,类型是通用的话,类型改为当前的武器类型.
        GlobalConfig.MinerType type = (GlobalConfig.MinerType)(data.Type == (int)GlobalConfig.MinerType.Me ? GlobalData.user.Weapon : data.Type);
         // Display scale per type; the leader uses the equipped weapon's scale, and unknown types
         // get 0.15.
         switch(type)
        {
            case GlobalConfig.MinerType.Gold:
                return 0.38f;
            case GlobalConfig.MinerType.Robot:
                return 0.22f;
            case GlobalConfig.MinerType.Giant:
                return 0.2f;
            case GlobalConfig.MinerType.Death:
                return 0.22f;
            case GlobalConfig.MinerType.Troll:
                return 0.18f;
            case GlobalConfig.MinerType.Goblin:
                return 0.2f;
            default:
                return 0.15f;
        }
    }
    //随机一个矿工.
    public static MinerData randomMinerData(GlobalConfig.QualityType quality = GlobalConfig.QualityType.None, bool hasDeath = false)
    {
        // Diary trinket level, 0..4, biases randomQuality unless the caller fixes the quality.
        float scale = countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.trinketList[GlobalConfig.TrinketType.CoreDiary].Quality];
        Debug.Log("发现矿工概率:" + scale);
        GlobalConfig.QualityType q = (quality != GlobalConfig.QualityType.None ? quality : randomQuality(scale));

        Vector2 tempScale = minerValueWithQualityDic[q];
        // Random.Range on ints excludes the upper bound, so this yields x + 1..y: 51..75 for Epic.
        int value = UnityEngine.Random.Range(1 + (int)tempScale.x, 1 + (int)tempScale.y);
        GlobalConfig.MinerType type = GlobalConfig.MinerType.Gold;
        List<GlobalConfig.MinerType> newMinerTypeList = new List<GlobalConfig.MinerType>();
        // Candidate types are those unlocked at or below the current total layer, excluding any 0
        // entry. The test flag admits every key, including Death.
        foreach(GlobalConfig.MinerType t in minerActiveLayerWithTypeDic.Keys)
        {
            if((minerActiveLayerWithTypeDic[t] <= GlobalData.user.LayerAll() && minerActiveLayerWithTypeDic[t] != 0)|| GlobalConfig.veltatiaTest)
            {
                newMinerTypeList.Add(t);
            }
        }
        // With no unlocked type the miner stays Gold.
        if(newMinerTypeList.Count>0)
        {
            type = newMinerTypeList[UnityEngine.Random.Range(0, newMinerTypeList.Count)];
        }
        // hasDeath gives a 30% chance to override the type with Death after the normal pick.
        if(hasDeath && GlobalMath.isRandomDone(0.3f))
        {
            type = GlobalConfig.MinerType.Death;
        }
        // New miners start at the current total layer as their level, with a random name key.
        MinerData data = new MinerData(){
                        Quality = (int)q,
                        Name = GlobalCSV.RandomNameKey(),
                        Level = GlobalData.user.LayerAll(),
                        Type = (int)type,
                        Value = value
                    };
        data.DecryptStatus(0.ToString());
        return data;
    }

    static public string MinerName(MinerData data)
    {
        // Translated type name, a dash, then the display name.
        return GlobalCSV.Translate(((GlobalConfig.MinerType)data.Type).ToString()) + "-" + MinerNameTrue(data);
    }
    static public string MinerNameTrue(MinerData data)
    {
        // An "@" prefix marks a name typed by the player in minerNameChange; it is stripped. Any
        // other name is a key looked up by GlobalCSV.NameWithKey.
        if (data.Name.StartsWith("@"))
        {
            return data.Name.Substring(1);
        }
        else
        {
            return GlobalCSV.NameWithKey(data.Name);
        }
    }

    //矿工属性最大值.
    static public int MinerValueMax(GlobalConfig.QualityType q)
    {
        // y is the inclusive maximum from minerValueWithQualityDic.
        return (int)minerValueWithQualityDic[q].y;
    }
    //矿工属性最小值.
    static public int MinerValueMin(GlobalConfig.QualityType q)
    {
        // x + 1, because x is an exclusive bound: Common gives 1.
        return (int)minerValueWithQualityDic[q].x + 1;
    }
    //矿工属性是否满级.
    static public bool IsMinerValueMax(MinerData data)
    {
        // Exactly equal to the quality's maximum; the reroll methods refuse such miners.
        return data.Value == MinerValueMax((GlobalConfig.QualityType)data.Quality);
    }
    //升级一个矿工的数值.
    static public bool RerollMinerValue(MinerData data, int cost = 0)
    {
        // Checks run in order: enough diamonds, miner is owned, value is not already at maximum.
        // Each failure returns false before anything is charged.
        if (GlobalData.user.Diamond < cost)
        {
            return false;
        }
        if (GlobalData.miners.Contains(data) == false)
        {
            return false;
        }
        if (IsMinerValueMax(data))
        {
            return false;
        }
        if (cost != 0)
        {
            // Cost is charged before the roll, so a roll that brings no improvement still keeps
            // the payment.
            GlobalData.UserAddDiamond(-cost);
            GlobalController.goldUI.UpdateDiamond(-cost);
            GlobalController.animationUI.animationCountText (new ValuePower(-cost), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);
        }
        Vector2 tempScale = minerValueWithQualityDic[(GlobalConfig.QualityType)(data.Quality)];
        // Unlike randomMinerData, this range starts at x itself. A Rare miner at 40 rolls 25..50
        // and improves only on 41..50; anything else returns false with Value unchanged.
        int value = UnityEngine.Random.Range((int)tempScale.x, 1 + (int)tempScale.y);
        if (value <= data.Value)
        {
            return false;
        }
        data.Value = value;
        GlobalData.UpdateMiner(data);
        return true;
    }
    //用其他矿工随机矿工.
    static public bool minerRerollValue(MinerData data, MinerData dataSub)
    {
        // A miner cannot consume itself; the reference check comes before the null check.
        if (System.Object.ReferenceEquals(data, dataSub))
        {
            return false;
        }
        if (data == null || dataSub == null)
        {
            return false;
        }
        // Fodder must share quality and star; type may differ.
        if (data.Quality != dataSub.Quality || data.Star != dataSub.Star)
        {
            return false;
        }
        if (IsMinerValueMax(data))
        {
            return false;
        }
        // Fodder is taken out of the current team first so the team count stays right, and is then
        // deleted from data and UI before the roll. It is therefore used up even when the roll
        // fails.
        if (dataSub.statusList[GlobalConfig.teamList] == GlobalConfig.MinerStatusType.Team)
        {
            exchangeMiner(dataSub);
        }
        GlobalData.RemoveMiner(dataSub);
        GlobalController.minersUI.RemoveMiner(dataSub);
        Vector2 tempScale = minerValueWithQualityDic[(GlobalConfig.QualityType)(data.Quality)];
        int minValue = Mathf.Min(dataSub.Value, data.Value);
        // Roll starts from the lower of the two values: data 40 with fodder 30 on Rare rolls
        // 30..50 and succeeds only on 41..50.
        int newValue = UnityEngine.Random.Range(minValue, 1 + (int)tempScale.y);
        if (newValue <= data.Value)
        {
            return false;
        }
        data.Value = newValue;
        GlobalData.UpdateMiner(data);
        return true;
    }
    static public void minerNameChange(MinerData data, string newName)
    {
        // Miners whose current-team status is None are ignored, so renaming applies to hired or
        // team miners only.
        if (data.statusList[GlobalConfig.teamList] == GlobalConfig.MinerStatusType.None)
        {
            return;
        }
        // The "@" prefix is what MinerNameTrue uses to show the name as typed.
        data.Name = "@" + newName;
        GlobalData.UpdateMiner(data);
        GlobalController.minersUI.UpdateMiner(data);
    }
#endregion

#region random.

    /// <summary>
    /// 权重随机已经撤销.
    /// 某数值的percent%的概率减小1.
    /// </summary>
    static public GlobalConfig.QualityType randomQuality(float k = 0)
    {
        // k is the trinket level 0..4 passed by randomMinerData and randomChestData; the second
        // argument is always false here.
        return GlobalEvent.RandomQuality(k, false);
    }

#endregion

#region calculate rule

    /// <summary>
    /// 获取Boss的攻血量.
    /// </summary>
    static public ValuePower bossHPWithLayer(int layer, int diff = -1)
    {
        // Boss HP is layer² × half the HP of a mine one layer deeper. At difficulty 0 and layer 2:
        // mine HP for layer 3 is 288, so the boss has 4 × 288 × 0.5 = 576.
        return new ValuePower(layer) * new ValuePower(layer) * mineHPWithLayer(layer + 1, diff) * 0.5f;
    }
    /// <summary>
    /// 获取Boss的攻血量(旧公式).
    /// </summary>
    static public ValuePower bossHpOld(int layer)
    {
        // Same formula with difficulty forced to 0, regardless of the user's setting.
        return new ValuePower(layer) * new ValuePower(layer) * mineHPWithLayer(layer + 1, 0) * 0.5f;
    }

    /// <summary>
    /// 矿石血量公式.
    /// </summary>
    static public ValuePower mineHPWithLayer(int layer, int diff = -1)
    {
        // -1 means "use the user's current difficulty".
        if(diff == -1)
        {
            diff = GlobalData.user.Difficulty;
        }
        // Layer is scaled by 3 + difficulty before the quadratic, so each difficulty step adds one
        // more layer-width. Layer 1 at difficulty 0 gives L = 3 and HP 4 × 3 × 2 = 24.
        layer *= 3 + diff;
        return 4 * new ValuePower(layer) * new ValuePower(layer - 1);
    }
    /// <summary>
    /// 矿石金币公式.
    /// </summary>
    static public ValuePower mineCoinWithLayer(int layer, bool isbuff = true)
    {
        // Gold per mine is layer × (layer − 1), with layer 1 using 1 × 1 so the first layer is not
        // worth 0. Layer 5 gives 20.
        ValuePower valueLayerLast = (layer == 1 ? (new ValuePower(1)) : (new ValuePower(layer - 1)));
        ValuePower value = new ValuePower(layer) * valueLayerLast;
        if (!isbuff)
        {
            return value;
        }
        // Buffed form multiplies in the gold item and gold buff multipliers. DestoryMine and
        // rewardForMin ask for the unbuffed form and apply the multipliers themselves.
        value *= valueWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput) * valueWithBuff(GlobalConfig.BuffType.GoldOutput);

        return value;
    }
    //获得卡牌升级所需张数.
    static public int cardCountWithLevel(int l)
    {
        if (cardCountDic.ContainsKey(l))
        {
            return cardCountDic[l];
        }
        // Recursive with memo: count(l) = count(l − 1) + l × 2^floor(log10(count(l − 1))). From
        // count(0) = 1: 2, 4, 7, 11, then count(5) = 11 + 5 × 2 = 21. An uncached level recurses
        // down to the highest cached one first.
        int cardCountRetult = cardCountWithLevel(l - 1);
        int cardCountValue = cardCountRetult + l * (int)Mathf.Pow(2 , Mathf.FloorToInt(Mathf.Log10(cardCountRetult)));
        cardCountDic.Add(l, cardCountValue);
        return cardCountValue;
    }
    //获得卡牌升级所需金钱.
    static public ValuePower cardCoinWithData(MinerData d, int count = 1)
    {
        if (count == 1)
        {
            // Single level: Quality × 2^Star × coin cost of the current level; Quality 2 with Star
            // 1 multiplies it by 4.
            return new ValuePower((long)(d.Quality * (int)Mathf.Pow(2, d.Star))) * cardCoinWithLevel(d.Level);
        }
        else
        {
            ValuePower cardCoin = new ValuePower(0, 0);
            // Multi-level cost adds the per-level costs for Level..Level + count − 1 and applies
            // the same quality and star factor once.
            for (int i = 0; i < count; i++)
            {
                cardCoin += cardCoinWithLevel(d.Level + i);
            }
            return d.Quality * (int)Mathf.Pow(2, d.Star) * cardCoin;
        }
    }
    static public ValuePower cardCoinWithLevel(int l)
    {
        // Cost is l² × 10^e, where e = (digits − 2, floored at 0) + (for two or more digits, l /
        // 10^digits). l = 5 gives 25; l = 50 gives 2500 × 10^0.5 ≈ 7906; l = 150 gives 22500 ×
        // 10^1.15 ≈ 317,800.
        return new ValuePower(l) * new ValuePower(l) * Mathf.Pow(10, Mathf.Max(0, l.ToString().Length - 2) + (l.ToString().Length < 2 ? 0 : l/Mathf.Pow(10, l.ToString().Length)));
    }
    /// <summary>
    /// Leader upgrades cost the current level in diamonds per step: level 10 over 3 steps costs 10
    /// + 11 + 12 = 33; a count of 0 costs 0.
    /// </summary>
    static public int cardDiamondWithLevel(int l, int count = 1)
    {
        if (count == 1)
        {
            return l;
        }
        else
        {
            int cardDiamond = 0;
            for (int i = 0; i < count; i++)
            {
                cardDiamond += l + i;
            }
            return cardDiamond;
        }
    }

#endregion

#region for test.

    static public void sharedMiner()
    {
        // Legendary miner with a 30% Death chance, stored and then hired, which places it in the
        // team when there is room.
        MinerData data = randomMinerData(GlobalConfig.QualityType.Legendary, true);
        GlobalData.AddMiner(data);
        hireMiner(data);
    }
    static public void randomMinerNow(GlobalConfig.QualityType quality)
    {
        MinerData data = randomMinerData(quality, true);
        GlobalData.AddMiner(data);
        hireMiner(data);
    }
    static public void randomItemNow(GlobalConfig.QualityType quality, GlobalConfig.ItemType type = GlobalConfig.ItemType.All)
    {
        ItemInfo info;
        if(type == GlobalConfig.ItemType.All)
        {
            // All picks a random item unlocked at the current total layer, without the lamp item.
            List<GlobalConfig.ItemType> activeItems = activeItemListWithLayer(GlobalData.user.LayerAll());
            info = new ItemInfo(activeItems[UnityEngine.Random.Range(0, activeItems.Count)], 1, quality);
        }
        else
        {
            info = new ItemInfo(type, 1, quality);
        }
        GlobalController.eventsUI.collectItem (info);
    }

#endregion

#region 出售矿石.
    //检查合成密钥.
    static public bool checkShareKey(string key)
    {
        // Null or empty keys fail before decryption is attempted.
        if(key == null || key == string.Empty)
        {
            return false;
        }
        string testkey = null;
        try
        {
            // Decrypted with the configured share key; any decryption exception is logged and
            // treated as a failed key.
            testkey = GlobalAES.AESDecrypt(key, GlobalConfig.aesShareKey);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return false;
        }
        if(testkey == null)
        {
            return false;
        }
        // A valid decrypted key is exactly 32 characters long.
        if(testkey.Length != 32)
        {
            return false;
        }
        // Each key is accepted only once: it is recorded in sharesList on success, and a repeat
        // returns false.
        for(int i = 0; i < GlobalData.sharesList.Count ; i++)
        {
            if(testkey == GlobalData.sharesList[i].Key)
            {
                return false;
            }
        }

        ShareData test = new ShareData();
        test.Key = testkey;
        GlobalData.AddShare(test);
        return true;
    }
    static public bool checkAndroidIAP(string key)
    {
        if(key == null || key == string.Empty)
        {
            return false;
        }
        string testkey = null;
        try
        {
            // Purchase codes are decrypted with the device id, so a code decrypts only on the
            // device it was made for.
            testkey = GlobalAES.AESDecrypt(key, GlobalConfig.udid);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
            return false;
        }
        if(testkey == null)
        {
            return false;
        }
        // Expected form is four '-'-separated fields: product tag, current counter, unit value,
        // unit count.
        string[] testList = testkey.Split('-');
        if(testList.Length != 4)
        {
            return false;
        }
        if(testList[0] == GlobalConfig.androidIAP)
        {
            // Field 1 must equal the current DoubleDiamond count. The loop below raises that
            // count, so the same code no longer matches afterwards.
            if(testList[1] != GlobalData.user.DoubleDiamond.ToString())
            {
                return false;
            }
            int buyCount = 1;
            int buyValue = 1;
            try
            {
                // Non-numeric value or count fields are logged and rejected.
                buyValue = System.Convert.ToInt32(testList[2]);
                buyCount = System.Convert.ToInt32(testList[3]);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return false;
            }
            int productIndex = 0;
            // Value must equal the Buy300 or Buy900 product value. 1 and 2 are then used as
            // indices into productInfo for the analytics price; any other value is rejected.
            if(buyValue == GlobalIAP.productInfo[(int)GlobalConfig.ProductType.Buy300].value)
            {
                productIndex = 1;
            }
            if(buyValue == GlobalIAP.productInfo[(int)GlobalConfig.ProductType.Buy900].value)
            {
                productIndex = 2;
            }
            if(productIndex == 0)
            {
                return false;
            }
            // Each unit bought increments DoubleDiamond, which valueWithBuffItem turns into a
            // larger diamond multiplier, and logs one payment.
            for(int i = 0; i < buyCount; i++)
            {
                GlobalData.UserAddDoubleDiamond();
                Umeng.GA.Pay(GlobalIAP.productInfo[productIndex].priceInt, 2, buyValue);
            }

            GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyTip"), buyCount * buyValue), GlobalCSV.Translate("OK"));

            // Credits value × count diamonds in one step and animates the total.
            GlobalData.UserAddDiamond(buyCount * buyValue);
            GlobalController.goldUI.UpdateDiamond(buyCount * buyValue);
            GlobalController.animationUI.animationCountText (new ValuePower(buyCount * buyValue), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);
            return true;
        }
        else if(testList[0] == GlobalConfig.androidIAPCore)
        {
            // Core codes are tied to the total of held and opened cores. Adding cores below
            // changes that total, so the code cannot match again.
            int core = GlobalData.user.CoreCount + GlobalData.user.CoreOpened;
            if(testList[1] != core.ToString())
            {
                return false;
            }
            int buyCount = 1;
            int buyValue = 1;
            try
            {
                buyValue = System.Convert.ToInt32(testList[2]);
                buyCount = System.Convert.ToInt32(testList[3]);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return false;
            }
            int productIndex = 0;
            //5核心.
            if(buyValue == GlobalIAP.productInfo[(int)GlobalConfig.ProductType.Core5].value)
            {
                // Later matches overwrite earlier ones, so if two product values were equal the
                // larger pack's index would be used.
                productIndex = (int)GlobalConfig.ProductType.Core5;
            }
            //20核心.
            if(buyValue == GlobalIAP.productInfo[(int)GlobalConfig.ProductType.Core20].value)
            {
                productIndex = (int)GlobalConfig.ProductType.Core20;
            }
            //50核心.
            if(buyValue == GlobalIAP.productInfo[(int)GlobalConfig.ProductType.Core50].value)
            {
                productIndex = (int)GlobalConfig.ProductType.Core50;
            }
            if(productIndex == 0)
            {
                return false;
            }
            for(int i = 0; i < buyCount; i++)
            {
                Umeng.GA.Pay(GlobalIAP.productInfo[productIndex].priceInt, 2, buyValue);
            }

            // Cores are added straight to CoreCount, and the core counter UI is refreshed after
            // the tip.
            GlobalData.user.CoreCount += buyCount * buyValue;
            GlobalData.UpdateUser();

            GlobalTips.addTip(string.Format(GlobalCSV.Translate("BuyCoreTip"), buyCount * buyValue), GlobalCSV.Translate("OK"));
            GlobalController.eventsUI.RefreshCore();
            return true;
        }
        // Unknown product tags fail.
        return false;
    }
    //保存矿工.
    static public MinerData saveMiner(MinerData data = null)
    {
        //取出最后一个矿工.
        if(data == null)
        {
            // Without an argument, the most recently added unhired miner is returned; null when
            // there are none.
            if(GlobalData.minersNone.Count <= 0)
            {
                return null;
            }
            data = GlobalData.minersNone[GlobalData.minersNone.Count - 1];
        }
        else
        {
            // A given miner is returned only if it is still unhired; nothing is changed in either
            // case.
            if(!GlobalData.minersNone.Contains(data))
            {
                return null;
            }
        }
        return data;
    }
    //雇佣矿工.
    static public void hireMiner(MinerData data, int diamondCount = 0, bool returnBack = false)
    {
        // Too few diamonds makes this a silent no-op; the price is charged only after hiring
        // succeeds.
        if(GlobalData.user.Diamond >= diamondCount)
        {
            // Status 0 is read before every team slot is overwritten with Hired below.
            bool isNew = data.statusList[0] == GlobalConfig.MinerStatusType.Saved;
            for(int i = 0; i < data.statusList.Count; i++)
            {
                data.statusList[i] = GlobalConfig.MinerStatusType.Hired;
            }
            GlobalData.UpdateMiner(data);
            // exchangeMiner then puts the miner into the current team if there is a free slot.
            exchangeMiner(data);
            GlobalController.eventsUI.hiredMiner(data, returnBack);

            if (!isNew)
            {
                // Miners whose status 0 was not Saved are also stored through SaveMiner and
                // inserted into the miners list UI.
                GlobalData.SaveMiner(data);
                GlobalController.minersUI.InsertMiner(data);
                GlobalController.eventsUI.RefreshMiners();
            }
            if(diamondCount != 0)
            {
                GlobalData.UserAddDiamond(-diamondCount);
                GlobalController.goldUI.UpdateDiamond(-diamondCount);
                GlobalController.animationUI.animationCountText (new ValuePower(-diamondCount), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);
            }
        }
    }
    //出售矿工.
    static public void sellMiner(MinerData data)
    {
        // Only owned miners, hired or unhired, can be sold.
        if(!GlobalData.miners.Contains(data) && !GlobalData.minersNone.Contains(data))
        {
            return;
        }
        // Team members leave the team first so the team count and scene stay in step.
        if (data.statusList[GlobalConfig.teamList] == GlobalConfig.MinerStatusType.Team)
        {
            exchangeMiner(data);
        }
        GlobalData.RemoveMiner(data);
        // Unhired miners, with status None, live in the events list, which is refreshed; hired
        // ones are removed from the miners UI.
        if(data.statusList[0] == GlobalConfig.MinerStatusType.None)
        {
            GlobalController.eventsUI.RefreshMiners();
        }
        else
        {
            GlobalController.minersUI.RemoveMiner(data);
        }

        // Price is 5^(Quality − 1) × 2^Star: Quality 3 with Star 1 sells for 50. Quality 0
        // truncates to 0.
        int value = (int)(Mathf.Pow(5, (data.Quality - 1)) * Mathf.Pow(2, data.Star));
        GlobalController.goldUI.UpdateDiamond(value);
        GlobalData.UserAddDiamond(value);
        GlobalController.animationUI.animationCountText (new ValuePower(value), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);
    }
    //出售多个矿工.
    static public void sellMiners(List<MinerData> dataList)
    {
        if(dataList.Count <= 0)
        {
            return;
        }
        int total = 0;
        for(int i = 0; i < dataList.Count ; i++)
        {
            MinerData data = dataList[i];
            // Only unhired miners (in minersNone with status None) are sold; other entries are
            // skipped without notice, and the total is credited once.
            if(!GlobalData.minersNone.Contains(data))
            {
                continue;
            }
            if(data.statusList[0] != GlobalConfig.MinerStatusType.None)
            {
                continue;
            }
            total += (int)(Mathf.Pow(5, (data.Quality - 1)) * Mathf.Pow(2, data.Star));
            GlobalData.RemoveMiner(data);
        }
        GlobalController.eventsUI.RefreshMiners();
        GlobalController.goldUI.UpdateDiamond(total);
        GlobalData.UserAddDiamond(total);
        GlobalController.animationUI.animationCountText (new ValuePower(total), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);
    }

    static public string starStringWithMiner(MinerData data, int starCount = -1)
    {
        if(starCount == -1)
        {
            starCount = data.Star;
        }
        // Always one star more than starCount: star 2 gives three symbols, so star 0 still shows
        // one.
        string star = "★";
        string result = star;
        for(int i = 0; i < starCount; i++)
        {
            result += star;
        }
        return result;
    }
    static public bool minerUpgradeStar(MinerData data, MinerData dataSub)
    {
        if(System.Object.ReferenceEquals(data, dataSub))
        {
            return false;
        }
        if(data == null || dataSub == null)
        {
            return false;
        }
        // Merging needs the same quality, type and star; the star can rise to at most minerStarMax
        // − 1.
        if(data.Quality != dataSub.Quality || data.Type != dataSub.Type || data.Star != dataSub.Star)
        {
            return false;
        }
        if(data.Star >= (GlobalConfig.minerStarMax - 1))
        {
            return false;
        }
        data.Star += 1;
        // Level becomes the rounded-up average: 7 and 10 give 9. Value is rolled inclusively
        // between the two values.
        data.Level = Mathf.CeilToInt((data.Level + dataSub.Level) / 2.0f);
        data.Value = UnityEngine.Random.Range(Mathf.Min(data.Value, dataSub.Value), Mathf.Max(data.Value, dataSub.Value) + 1);
        GlobalData.UpdateMiner(data);

        // Fodder leaves the team before deletion so the team count stays consistent.
        if (dataSub.statusList[GlobalConfig.teamList] == GlobalConfig.MinerStatusType.Team)
        {
            exchangeMiner(dataSub);
        }
        GlobalData.RemoveMiner(dataSub);
        GlobalController.minersUI.RemoveMiner(dataSub);
        return true;
    }
    static public void upgradeMiner(MinerData data, int addLevel = 1)
    {
        // Leader levels cost diamonds; every other miner costs gold and may not pass the leader's
        // level.
        if (data.Type == (int)GlobalConfig.MinerType.Me)
        {
            int value = cardDiamondWithLevel(data.Level, addLevel);
            if (GlobalData.user.Diamond >= value)
            {
                //引导:3.
                if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.GuideUpgrade)
                {
                    // At the upgrade guide step the guide advances and loading is opened to Not,
                    // which lets transitions start.
                    GlobalData.user.Progress += 1;
                    GlobalGame.loading = LoadType.Not;
                }

                data.Level += addLevel;
                GlobalData.UpdateMiner(data);
                // Leader level decides the team size, so the team count is recomputed after each
                // leader upgrade.
                UpdateTeamCount();
                GlobalData.UserAddDiamond(-value);
                GlobalController.goldUI.UpdateDiamond(-value);
            }
        }
        else
        {
            // Exceeding the leader's level only shows a tip; with too little gold nothing happens
            // at all.
            if (data.Level + addLevel > GlobalData.me.Level)
            {
                GlobalTips.addTipLite(GlobalCSV.Translate("LevelOutTip"));
            }
            else
            {
                ValuePower value = cardCoinWithData(data, addLevel);
                if (GlobalData.user.CoinValue >= value)
                {
                    GlobalData.UserAddCoin(-value);
                    GlobalController.goldUI.UpdateCoin(-value);
                    data.Level += addLevel;
                    GlobalData.UpdateMiner(data);
                }
            }
        }
    }
    /// <summary>
    /// Count starts at 1 and adds one for each threshold reached: leader level 25 passes 5, 10 and
    /// 20, giving 4. It is assigned every time, and the tip only shows when the count grows.
    /// </summary>
    static public void UpdateTeamCount()
    {
        int count = 1;
        for (int i = 0; i < upgradeTeamCountList.Count; i++)
        {
            if (GlobalData.me.Level >= upgradeTeamCountList[i])
            {
                count++;
            }
        }
        if (count > GlobalData.user.TeamCount)
        {
            GlobalTips.addTipLite(GlobalCSV.Translate("TeamUpgradeTipLite"));
        }
        GlobalData.user.TeamCount = count;
        if (GlobalController.minersUI != null)
        {
            GlobalController.minersUI.UpdateMinerCount();
        }
    }
    /// <summary>
    /// True while the current team list has fewer members than TeamCount allows.
    /// </summary>
    static public bool canAddMinerTeam()
    {
        return GlobalData.user.TeamCount > GlobalData.minersTeamCount[GlobalConfig.teamList];
    }
    /// <summary>
    /// Toggles membership in the current team list: members become Hired and leave the scene;
    /// others join only if there is room, otherwise nothing changes. The per-list counter moves
    /// with each change.
    /// </summary>
    static public void exchangeMiner(MinerData data)
    {
        if (data.statusList[GlobalConfig.teamList] == GlobalConfig.MinerStatusType.Team)
        {
            data.statusList[GlobalConfig.teamList] = GlobalConfig.MinerStatusType.Hired;
            GlobalData.UpdateMiner(data);
            GlobalController.main.RemoveMiner(data);
            GlobalData.minersTeamCount[GlobalConfig.teamList] -= 1;
        }
        else
        {
            if (canAddMinerTeam())
            {
                data.statusList[GlobalConfig.teamList] = GlobalConfig.MinerStatusType.Team;
                GlobalData.UpdateMiner(data);
                GlobalController.main.AddMiner(data);
                GlobalData.minersTeamCount[GlobalConfig.teamList] += 1;
            }
        }
        GlobalController.minersUI.UpdateMinerCount();
    }
#endregion

#region 宝箱

    /// <summary>
    /// 随机一个宝箱.
    /// </summary>
    static public ChestData randomChestData()
    {
        // Treasure-map trinket level, 0..4, biases chest quality. The chest is stamped with the
        // current total layer, which later decides its item pool.
        float scale = countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.trinketList[GlobalConfig.TrinketType.CoreTreasureMap].Quality];
        Debug.Log("发现宝箱概率:" + scale);
        GlobalConfig.QualityType q = randomQuality (scale);
        int layer = GlobalData.user.LayerAll();
        return new ChestData(){
            Quality = (int)q,
            Layer = layer
        };
    }
#endregion

#region 物品

    /// <summary>
    /// 根据层数获取
    /// </summary>
    static public List<GlobalConfig.ItemType> activeItemListWithLayer(int layer, bool hasLamp = false)
    {
        // Unlocked range widens by two item types every itemLayerOffset layers: below the first
        // offset it is (0 + 2) × 2 = 4. It is capped at All − 1.
        int tempRateArea = layer / GlobalConfig.itemLayerOffset + 2;
        int rateArea = tempRateArea * 2;
        if(rateArea >= (int)(GlobalConfig.ItemType.All))
        {
            rateArea = (int)(GlobalConfig.ItemType.All) - 1;
        }
        List<GlobalConfig.ItemType> itemList = new List<GlobalConfig.ItemType>();
        // Items are listed from highest index down to 1. Index 0 is added only when hasLamp is
        // true.
        for(int i = rateArea;i >= 0;i--)
        {
            if (i == 0 && !hasLamp)
            {
                continue ;
            }
            itemList.Add((GlobalConfig.ItemType)i);
        }
        return itemList;
    }
    /// <summary>
    /// 根据物品列表获取结构.
    /// </summary>
    static public GlobalConfig.ItemStruct itemStructWithItemType(GlobalConfig.ItemType item, int weight = 1)
    {
        // Even indices are attack items and odd indices are gold items. offset = (index + 1) / 2
        // pairs them: indices 1 and 2 → 1, 3 and 4 → 2, 5 → 3.
        bool isBuff = (int)item % 2 == 0;
        int offset = ((int)(item) + 1) / 2;
        // Unlock layer: 0 for item 0, 1 for offsets 1..2, and (offset − 2) × itemLayerOffset
        // beyond; item 0's value is fixed at 10, others use the offset.
        int layerOffset = offset == 0 ? 0 : (offset > 2 ? (offset - 2) * GlobalConfig.itemLayerOffset : 1);
        return new GlobalConfig.ItemStruct(item, isBuff ? GlobalConfig.ItemBuffType.AttackAll : GlobalConfig.ItemBuffType.GoldOutput,  offset == 0 ? 10 : offset, layerOffset,  weight);
    }
    /// <summary>
    /// 打开宝箱.
    /// </summary>
    static public void openChest(ChestData data, int diamondCount = 0)
    {
        // Silent no-op without enough diamonds; the chest opens before it is paid for.
        if(GlobalData.user.Diamond >= diamondCount)
        {
            GlobalController.eventsUI.openedChest(data);
            if(diamondCount != 0)
            {
                GlobalData.UserAddDiamond(-diamondCount);
                GlobalController.goldUI.UpdateDiamond(-diamondCount);
                GlobalController.animationUI.animationCountText (new ValuePower(-diamondCount), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);
            }
        }
    }
    /// <summary>
    /// 打开宝箱.
    /// </summary>
    static public ItemInfo openChestNow(ChestData data)
    {
        // Unowned chests give null; owned ones are removed first, even if the item pool turns out
        // empty.
        if(!GlobalData.chestsList.Contains(data))
        {
            return null;
        }
        GlobalData.RemoveChest(data);
        GlobalController.eventsUI.chestEvent.GetComponent<EventUI> ().Refresh ();
        // Items come from the chest's own stored layer, not the current one, and keep the chest's
        // quality.
        List<GlobalConfig.ItemType> itemList = activeItemListWithLayer(data.Layer);
        if(itemList.Count <= 0)
        {
            return null;
        }
        return new ItemInfo(itemList[UnityEngine.Random.Range(0, itemList.Count)], 1, (GlobalConfig.QualityType)data.Quality);
    }
    /// <summary>
    /// 团队是否有物品.
    /// </summary>
    static public bool isHasAnyItem()
    {
        return false;
    }
    /// <summary>
    /// 捡起一个物品.
    /// </summary>
    static public void collectItem(ItemInfo data)
    {
        // Adds to the per-quality item count and raises the user's permanent buff. Item 5 (value
        // 3) at Epic (scale 10) adds 30 to BuffGold, which valueWithBuffItem reads as +30%.
        ItemData item = GlobalData.itemsDic[data.type];
        GlobalConfig.ItemStruct itemStruct = itemStructWithItemType(data.type);
        item.countDic[data.quality] += data.count;
        switch(itemStruct.buff)
        {
            case GlobalConfig.ItemBuffType.AttackAll:
                GlobalData.user.BuffAttack += itemStruct.value * data.count * countScaleOfItemByQuality[data.quality];
                break;
            case GlobalConfig.ItemBuffType.GoldOutput:
                GlobalData.user.BuffGold += itemStruct.value * data.count * countScaleOfItemByQuality[data.quality];
                break;
        }
        GlobalData.UpdateItem(item);
    }

    /// <summary>
    /// 出售某个宝箱.
    /// </summary>
    static public void sellChest(ChestData data)
    {
        // Unowned chests are ignored; the price is 5^(Quality − 1) diamonds.
        if(!GlobalData.chestsList.Contains(data))
        {
            return;
        }
        GlobalData.RemoveChest(data);
        GlobalController.eventsUI.RefreshChests();
        int value = (int)Mathf.Pow(5, (data.Quality - 1));
        GlobalController.goldUI.UpdateDiamond(value);
        GlobalData.UserAddDiamond(value);
        GlobalController.animationUI.animationCountText (new ValuePower(value), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);
    }
    /// <summary>
    /// 出售某种一组宝箱.
    /// </summary>
    static public void sellChests(List<ChestData> dataList)
    {
        if(dataList.Count <= 0)
        {
            return;
        }
        int total = 0;
        for(int i = 0; i < dataList.Count ; i++)
        {
            ChestData data = dataList[i];
            // Chests not in the list are skipped; the rest are removed and paid together in one
            // credit.
            if(!GlobalData.chestsList.Contains(data))
            {
                continue;
            }
            GlobalData.RemoveChest(data);
            total += (int)Mathf.Pow(5, (data.Quality - 1));
        }
        GlobalController.eventsUI.RefreshChests();
        GlobalController.goldUI.UpdateDiamond(total);
        GlobalData.UserAddDiamond(total);
        GlobalController.animationUI.animationCountText (new ValuePower(total), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, true);
    }
#endregion

#region 地图系统

    static public int valueIntWithBuffItem(GlobalConfig.ItemBuffType type, bool isItem = false)
    {
        // Raw integer percentages; isItem true always gives 0.
        if (isItem)
        {
            return 0;
        }
        switch(type)
        {
            case GlobalConfig.ItemBuffType.DiamondOutput:
                // Each purchase counts as 100%, to match the /100 scaling of the other buffs.
                return 100 * GlobalData.user.DoubleDiamond;
            case GlobalConfig.ItemBuffType.GoldOutput:
                return GlobalData.user.BuffGold;
            case GlobalConfig.ItemBuffType.TeamCount:
                return GlobalData.user.TeamCount;
            case GlobalConfig.ItemBuffType.AttackAll:
                return GlobalData.user.BuffAttack;
        }
        return 0;
    }
    static public float valueWithBuffItem(GlobalConfig.ItemBuffType type)
    {
        float valueFloat = 1;
        if (type == GlobalConfig.ItemBuffType.DiamondOutput)
        {
            // Diamond multiplier is 1 + number of purchases (two purchases → ×3), raised further
            // by the CoreGoblin core level/10.
            valueFloat += GlobalData.user.DoubleDiamond;
            if (GlobalData.user.Weapon == (int)GlobalConfig.WeaponType.CoreGoblin)//酋长核心给地精酋长星级加成。 
            {
                valueFloat *= 1 + countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.weaponList[GlobalConfig.WeaponType.CoreGoblin].Quality] / 10.0f;
            }
        }
        else if (type == GlobalConfig.ItemBuffType.GoldOutput)//金狱之锤核心给金矿工星级加成。 
        {
            // Gold multiplier is 1 + BuffGold/100, raised by the CoreGold core: BuffGold 30 with a
            // Rare core (2) gives 1.3 × 1.2 = 1.56.
            valueFloat += valueIntWithBuffItem(type) / 100.0f;
            if (GlobalData.user.Weapon == (int)GlobalConfig.WeaponType.CoreGold)//金狱之锤核心给金矿工星级加成。 
            {
                valueFloat *= 1 + countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.weaponList[GlobalConfig.WeaponType.CoreGold].Quality] / 10.0f;
            }
        }
        else
        {
            // Any other buff type gives 1 + its integer value/100; types without a case in
            // valueIntWithBuffItem give exactly 1.
            valueFloat += valueIntWithBuffItem(type) / 100.0f;
        }
        return valueFloat;
    }
    static public float valueWithBuff(GlobalConfig.BuffType type)
    {
        int count = 0;
        // Values of every active buff of the type are summed: two +25 buffs give 1.5. With no
        // buffs the result is 1.
        for (int i = 0; i < GlobalData.buffsList.Count; i++)
        {
            BuffData data = GlobalData.buffsList[i];
            if (data.Type == (int)type)
            {
                count += data.Value;
            }
        }
        return 1 + count / 100.0f;
    }
    /// <summary>
    /// 打碎一个钻石.
    /// </summary>
    static public void DestoryPieceDiamond(PointInfo p)
    {
        // The room count and active cell are updated first, so a piece counts toward clearing the
        // room even after all pieces are collected.
        UpdateRoomDataMineCount();
        removePointInfoActive(p);
        if (GlobalData.user.ChestOpened >= pieceDiamondCount)
        {
            return;
        }

        //引导:2.
        if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.EndSaveMiner)
        {
            GlobalData.UserAddProgress();
        }
        //引导:4.
        if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.EndCollectPiece && GlobalData.user.ChestOpened == (pieceDiamondCount - 1))
        {
            // This guide step advances only on the last piece, when ChestOpened is
            // pieceDiamondCount − 1.
            GlobalData.UserAddProgress();
        }


        Vector3 pDuang = GlobalController.uiPositionWithCamera(p.position3D(), GlobalController.mainCamera);
        // The piece animation uses the pre-increment count as its slot index, 0..5.
        GlobalController.mainUI.AnimatePieceForIndex(pDuang, GlobalData.user.ChestOpened);

        GlobalData.user.ChestOpened += 1;
        GlobalData.UpdateUser();
    }
    /// <summary>
    /// 本房间矿石数量减少.
    /// </summary>
    static public void UpdateRoomDataMineCount()
    {
        roomDataMineCount--;
        // Last mine: the room ends first, then a cave may be found. Caves are only found while the
        // player holds fewer than 1 + stone-trinket level, only on normal maps and only after the
        // guide.
        if (roomDataMineCount <= 0)
        {
            minesPickedEnd();
            if(GlobalData.user.Event < (1 + countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.trinketList[GlobalConfig.TrinketType.CoreStone].Quality]) && GlobalController.main.room.type == GlobalConfig.MapType.Normal && GlobalData.user.Progress > (int)GlobalConfig.ProgressType.SaveMiner)
            {
                // Chance depends on caveFoundChance and the sub-layer; the test flag forces a
                // cave.
                if(GlobalMath.isRandomDone(GlobalConfig.caveFoundChance, GlobalData.user.SubLayer) || GlobalConfig.veltatiaTest)
                {
                    FoundCave();
                }
            }
        }
    }
    /// <summary>
    /// 有矿工挖掘矿石.
    /// </summary>
    static public void DestoryMine(PointInfo p, MinerData attcker)
    {
        // Room count and active cells are updated before any reward, for every mine type.
        UpdateRoomDataMineCount();
        removePointInfoActive(p);
        GlobalConfig.MineType type = p.typeMine;
        //引导:1.
        if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.EndAwake && type == GlobalConfig.MineType.Diamond)
        {
            GlobalData.UserAddProgress();
        }
        // Dirt and any other type only reach this point; only gold and diamond mines pay.
        int countScale = countScaleOfMineByQuality[p.typeQuality];
        if (type == GlobalConfig.MineType.Gold)
        {
            // Gold miners, or the leader with a Gold weapon, have Value% odds of multiplying the
            // reward by their star bonus: Value 40 at star 3 gives a 40% chance of ×4.
            if (attcker.Type == (int)GlobalConfig.MinerType.Gold || (attcker.Type == (int)GlobalConfig.MinerType.Me && GlobalData.user.Weapon == (int)GlobalConfig.MinerType.Gold))
            {
                if (GlobalMath.isRandomDone(attcker.Value / 100.0f))
                {
                    DestoryMine(p, type, (int)p.typeQuality, countScale * (int)minerValueStarWithMinerData(attcker), true);
                }
                else
                {
                    DestoryMine(p, type, (int)p.typeQuality, countScale, false);
                }
            }
            else
            {
                DestoryMine(p, type, (int)p.typeQuality, countScale, false);
            }
        }
        else if (type == GlobalConfig.MineType.Diamond)
        {
            // Goblins, or the leader with a Goblin weapon, get the same chance on diamond mines.
            if (attcker.Type == (int)GlobalConfig.MinerType.Goblin || (attcker.Type == (int)GlobalConfig.MinerType.Me && GlobalData.user.Weapon == (int)GlobalConfig.MinerType.Goblin))
            {
                if (GlobalMath.isRandomDone(attcker.Value / 100.0f))
                {
                    DestoryMine(p, type, (int)p.typeQuality, countScale * (int)minerValueStarWithMinerData(attcker), true);
                }
                else
                {
                    DestoryMine(p, type, (int)p.typeQuality, countScale, false);
                }
            }
            else
            {
                DestoryMine(p, type, (int)p.typeQuality, countScale, false);
            }
        }
    }
    /// <summary>
    /// 矿石碎裂.
    /// </summary>
    static public void DestoryMine(PointInfo p, GlobalConfig.MineType type, int uiScale, int countScale, bool isDouble)
    {
        // Mine position converted to UI space, used for the visibility test and the floating text.
        Vector3 pDuang = GlobalController.uiPositionWithCamera(p.position3D(), GlobalController.mainCamera);

        switch (type)
        {
            case GlobalConfig.MineType.Gold:
                // Gold is countScale × gold multipliers × unbuffed layer coin, so the buffs are
                // applied once. It is credited before any animation.
                ValuePower value = countScale * valueWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput) * valueWithBuff(GlobalConfig.BuffType.GoldOutput) * mineCoinWithLayer(GlobalData.user.LayerAll(), false);
                GlobalData.UserAddCoin(value);
                Rect gameR = new Rect(0 - GlobalConfig.width / 2.0f, 0 - GlobalConfig.height / 2.0f, GlobalConfig.width, GlobalConfig.height);
                // Game rect is centred on the origin. Mines outside it only update the counter,
                // with no drops.
                if (!gameR.Contains(pDuang))
                {
                    GlobalController.goldUI.UpdateCoin(value);
                }
                else
                {
                    GlobalController.animationUI.animationCountText(value, pDuang, true, isDouble);
                    if (GlobalConfig.effect != GlobalConfig.EffectType.Low)
                    {
                        for (int i = 0; i < uiScale; i++)
                        {
                             ValuePower count = new ValuePower(0);
                            // Only the first dropped icon carries the amount, so the counter's
                            // fly-in adds the total once however many icons drop.
                            if(i == 0)
                            {
                                count = value;
                            }
                            p.Drop("Prefabs/gold", (GameObject g) => {
                                    if(!GlobalConfig.usePool)
                                    {
                                        GlobalController.exchangeSpriteToUI(g);
                                    }
                                    GlobalController.goldUI.buildIconAnimation(g, true, count);
                                });
                        }
                    }
                }
                break;
            case GlobalConfig.MineType.Diamond:
                {
                    int diamondCount = GlobalMath.randomToInt(countScale * valueWithBuffItem(GlobalConfig.ItemBuffType.DiamondOutput) * valueWithBuff(GlobalConfig.BuffType.DiamondOutput), 0);
                    // Diamonds are split over uiScale icons with the remainder on the first: 7
                    // over 3 gives 3, 2, 2.
                    int countEach = Mathf.FloorToInt((float)diamondCount / (float)uiScale);
                    int countLast = diamondCount - countEach * (uiScale - 1);
                    GlobalData.UserAddDiamond(diamondCount);
                    Rect gameR2 = new Rect(0 - GlobalConfig.width / 2.0f, 0 - GlobalConfig.height / 2.0f, GlobalConfig.width, GlobalConfig.height);
                    if (!gameR2.Contains(pDuang))
                    {
                        GlobalController.goldUI.UpdateDiamond(diamondCount);
                    }
                    else
                    {
                        GlobalController.animationUI.animationCountText(new ValuePower(diamondCount), pDuang, false, isDouble);
                        if (GlobalConfig.effect != GlobalConfig.EffectType.Low)
                        {
                            for (int i = 0; i < uiScale; i++)
                            {
                                ValuePower count = i == 0 ? new ValuePower(countLast) : new ValuePower(countEach);
                                p.Drop("Prefabs/diamond", (GameObject g) => {
                                    if(!GlobalConfig.usePool)
                                    {
                                        GlobalController.exchangeSpriteToUI(g);
                                    }
                                    GlobalController.goldUI.buildIconAnimation(g, false, count);
                                });
                            }
                        }
                    }
                    break;
                }
        }
    }
    /// <summary>
    /// 获得某分钟矿工发现的总矿石数.
    /// </summary>
    static public GlobalConfig.RewardStruct rewardForMin(int min)
    {
        // Offline gold is (team + 1) × 10 × minutes × unbuffed layer coin × gold multipliers, then
        // scaled by a randomToInt(100f, 150) percentage.
        ValuePower gold = (GlobalData.minersTeamCount[GlobalConfig.teamList] + 1) * 10 * min * mineCoinWithLayer(GlobalData.user.LayerAll(), false) * valueWithBuffItem(GlobalConfig.ItemBuffType.GoldOutput) * valueWithBuff(GlobalConfig.BuffType.GoldOutput);
        ValuePower finalGold = (float)(GlobalMath.randomToInt(100f, 150)) * gold * 0.01f;
        // Diamond baseline is 0.2 per team member, plus one, per minute, times the diamond
        // multipliers.
        float diamondF = min * (GlobalData.minersTeamCount[GlobalConfig.teamList] + 1) * 0.2f * valueWithBuffItem(GlobalConfig.ItemBuffType.DiamondOutput) * valueWithBuff(GlobalConfig.BuffType.DiamondOutput);
        int diamond = GlobalMath.randomToInt(diamondF, Mathf.CeilToInt(diamondF * 1.5f));
        //get diggingCount
        int minAll = min;
        // Minutes are spent on digging steps that cost 3 × ((step + 1) / 10 + 1): the first 9 cost
        // 3, the next 10 cost 6. 30 minutes buy 9 steps with 3 left over.
        int diffcultyCount = 0;
        int baseDiggingCount;
        while(true)
        {
            baseDiggingCount = (diffcultyCount + 1) / 10 + 1;
            baseDiggingCount *= 3;//in a diffculty could generate 3/6... digginCount.
            if(min >= baseDiggingCount)
            {
                min -= baseDiggingCount;
            }
            else
            {
                break;
            }
            diffcultyCount++;
        }
        float diggingCount  = diffcultyCount;
        // Steps are split between miners and chests in proportion to their found chances.
        float diggingCountToMiner = diggingCount * GlobalConfig.minerFoundChance / (GlobalConfig.minerFoundChance + GlobalConfig.chestFoundChance);
        float diggingCountToChest = diggingCount * GlobalConfig.chestFoundChance / (GlobalConfig.minerFoundChance + GlobalConfig.chestFoundChance);
        int minerCount = GlobalMath.randomToInt(diggingCountToMiner, Mathf.CeilToInt(diggingCountToMiner * 1.5f));
        int chestCount = GlobalMath.randomToInt(diggingCountToChest, Mathf.CeilToInt(diggingCountToChest * 1.5f));

        List<MinerData> miners = new List<MinerData>();
        int hasMinerAddCount = 0;
        for (int i = 0; i < minerCount; i++)
        {
            MinerData data = randomMinerData();
            miners.Add(data);
            // && binds tighter than ||. A miner is counted as auto-sold when its quality is set to
            // auto-sell and it is not Death, or when keeping it would exceed chestOrMinerCountMax.
            if(GlobalPrefs.AutoSellMiner((GlobalConfig.QualityType)data.Quality) && data.Type != (int)GlobalConfig.MinerType.Death || GlobalData.minersNone.Count + miners.Count - hasMinerAddCount > GlobalConfig.chestOrMinerCountMax)
            {
                hasMinerAddCount += 1;
            }
        }
        List<ChestData> chests = new List<ChestData>();
        int hasChestAddCount = 0;
        for (int i = 0; i < chestCount; i++)
        {
            ChestData data = randomChestData();
            chests.Add(data);
            if(GlobalPrefs.AutoSellChest((GlobalConfig.QualityType)data.Quality) || GlobalData.chestsList.Count + chests.Count - hasChestAddCount > GlobalConfig.chestOrMinerCountMax)
            {
                hasChestAddCount += 1;
            }
        }
        // Cave odds use the original minute count, since min was used up by the loop; the
        // held-cave limit from UpdateRoomDataMineCount applies here too.
        bool cave = GlobalMath.isRandomDone(GlobalConfig.caveFoundChance * minAll / 2f) && GlobalData.user.Event < (1 + countScaleOfCoreByQuality[(GlobalConfig.QualityType)GlobalData.trinketList[GlobalConfig.TrinketType.CoreStone].Quality]); 
        return new GlobalConfig.RewardStruct(finalGold, diamond, chests, miners, hasChestAddCount, hasMinerAddCount, cave);
    }
    /// <summary>
    /// get reward.
    /// </summary>
    static public void rewardAdd(GlobalConfig.RewardStruct reward, bool showText = true)
    {
        // Gold is credited in full at once; the floating text is optional.
        GlobalData.UserAddCoin(reward.gold);
        GlobalController.goldUI.UpdateCoin(reward.gold);
        if(showText)
        {
            GlobalController.animationUI.animationCountText (reward.gold, GlobalStatic.positionBase (GlobalController.goldUI.goldIcon.GetComponent<RectTransform> ()), true, true);
        }

        int sellDiamond = reward.diamond;
        bool minerHas = false;
        for(int i = 0; i < reward.miners.Count;i++)
        {
            MinerData data = reward.miners[i];
            // The full check reads the live inventory, so later miners in the same reward can be
            // sold once earlier ones fill it. Sold miners pay 5^(Quality − 1), without the star
            // factor used by sellMiner.
            if(GlobalPrefs.AutoSellMiner((GlobalConfig.QualityType)data.Quality) && data.Type != (int)GlobalConfig.MinerType.Death || GlobalData.minersNone.Count >= GlobalConfig.chestOrMinerCountMax)
            {
                if(GlobalData.minersNone.Count >= GlobalConfig.chestOrMinerCountMax)
                {
                    GlobalTips.addTipLite(GlobalCSV.Translate("MinerMaxTipLite"));
                }
                sellDiamond += (int)Mathf.Pow(5, data.Quality - 1);
            }
            else
            {
                minerHas = true;
                GlobalData.AddMiner(data);
            }
        }

        bool chestHas = false;
        for(int i = 0; i < reward.chests.Count;i++)
        {
            ChestData data = reward.chests[i];
            // Chests follow the same rule as miners, and auto-sold chests pay 5^(Quality − 1).
            if(GlobalPrefs.AutoSellChest((GlobalConfig.QualityType)data.Quality) || GlobalData.chestsList.Count >= GlobalConfig.chestOrMinerCountMax)
            {
                if(GlobalData.chestsList.Count >= GlobalConfig.chestOrMinerCountMax)
                {
                    GlobalTips.addTipLite(GlobalCSV.Translate("ChestMaxTipLite"));
                }
                sellDiamond += (int)Mathf.Pow(5, data.Quality - 1);
            }
            else
            {
                chestHas = true;
                GlobalData.AddChest(data);
            }
        }

        if (reward.cave)
        {
            FoundCave();
        }

        if(minerHas)
        {
            GlobalController.eventsUI.RefreshMiners(true);
            GlobalController.eventsUI.minerEvent.GetComponent<EventUI>().Shake();
        }
        if(chestHas)
        {
            GlobalController.eventsUI.RefreshChests(true);
            GlobalController.eventsUI.chestEvent.GetComponent<EventUI>().Shake();
        }

        // Reward diamonds and sale proceeds are credited together at the end.
        GlobalData.UserAddDiamond(sellDiamond);
        GlobalController.goldUI.UpdateDiamond(sellDiamond);
        if(showText)
        {
            GlobalController.animationUI.animationCountText (new ValuePower(sellDiamond), GlobalStatic.positionBase (GlobalController.goldUI.diamondIcon.GetComponent<RectTransform> ()), false, (GlobalData.user.DoubleDiamond > 0));
        }
    }
    //在挖完最后一个矿后,把这个房间中机关的点标记为完成,去找其他登上,生成完整机关.
    static public void minesPickedEnd()
    {
        // Each call opens at most one pending mechanism pair. With none left, the room is finished
        // and the timed layer exchange starts.
        if (passPointList.Count > 0 && aimPointList.Count > 0)
        {
            PointInfo pp = passPointList[0];
            PointInfo pa = aimPointList[0];
            openSecretRoom(pp, pa);
            passPointList.Remove(pp);
            aimPointList.Remove(pa);
        }
        else
        {
            GotoNextLayer(false, 1);
        }
    }
    static public void openSecretRoom(PointInfo pLast, PointInfo pAim)
    {
        if(GlobalData.user.Progress == (int)GlobalConfig.ProgressType.EndSkill)
        {
            GlobalData.UserAddProgress();
        }
        // Door cleared, then its pass cells are removed from the front until none are left; null
        // entries are dropped too.
        pLast.typeDoor = GlobalConfig.DoorType.None;
        while (pLast.doorPassList.Count > 0)
        {
            PointInfo p = pLast.doorPassList[0];
            if (p != null)
            {
                p.Clear(false);
                // Neighbours of each cleared cell redraw their walls, since the opening changes
                // which sides face an empty cell.
                foreach (PointInfo p2 in p.aroundAllList.Values)
                {
                    p2.updateWallObject(true);
                }
            }
            pLast.doorPassList.Remove(p);
        }

        // Banner names what the opened room holds: chest quality, miner quality and type, or the
        // point type.
        switch(pAim.type)
        {
            case GlobalConfig.PointType.Chest:
                GlobalController.bannerUI.Build(GlobalCSV.Translate("Found") + "\n" + GlobalCSV.Translate(((GlobalConfig.QualityType)(pAim.chestData.Quality)).ToString()) + GlobalCSV.Translate("Chest"));
                break;
            case GlobalConfig.PointType.Miner:
                GlobalController.bannerUI.Build(GlobalCSV.Translate("Found") + "\n" + GlobalCSV.Translate(((GlobalConfig.QualityType)(pAim.minerData.Quality)).ToString()) + GlobalCSV.Translate(((GlobalConfig.MinerType)(pAim.minerData.Type)).ToString()));
                break;
            default:
                GlobalController.bannerUI.Build(GlobalCSV.Translate("Found") + "\n" + GlobalCSV.Translate(pAim.type.ToString()));
                break;
        }
    }
#endregion

#region 寻路系统.
    static public void addPointInfoActive(PointInfo point)
    {
        // Duplicates are ignored, so removal by value clears a cell completely.
        if(!activeMinesList.Contains(point))
        {
            activeMinesList.Add(point);
        }
    }
    static public void removePointInfoActive(List<PointInfo> points)
    {
        // A null list is ignored; each point is removed only if present.
        if(points == null)
        {
            return;
        }
        for(int i = 0; i < points.Count; i++)
        {
            removePointInfoActive(points[i]);
        }
    }
    static public void removePointInfoActive(PointInfo point)
    {
        if(activeMinesList.Contains(point))
        {
            activeMinesList.Remove(point);
        }
    }
    /// <summary>
    /// Insertion sort of all active cells by WeightValue from the given point, smallest first. The
    /// strict &lt; keeps cells with equal weight in list order.
    /// </summary>
    static public List<PointInfo> getPointInfoNearest(PointInfo point)
    {
        List<PointInfo> result = new List<PointInfo>();
        for(int i = 0; i < activeMinesList.Count; i++)
        {
            PointInfo insert = activeMinesList[i];
            int insertValue = point.WeightValue(insert);
            bool inserted = false;
            for(int j = 0; j < result.Count; j++)
            {
                PointInfo compare = result[j];
                int compareValue = point.WeightValue(compare);
                if(insertValue < compareValue)
                {
                    result.Insert(j, insert);
                    inserted = true;
                    break;
                }
            }
            if(!inserted)
            {
                result.Add(insert);
            }
        }
        return result;
    }
#endregion

#region 技能
    static public bool hasSkill(GlobalConfig.SkillType skill)
    {
        // The test flag unlocks every skill.
        if (GlobalConfig.veltatiaTest)
        {
            return true;
        }
        return GlobalData.me.Level >= skillUnlockLevelDic[skill];
    }
#region buff
    //添加一个buff.
    static public void BuffAdd(BuffData buff)
    {
        // Shake buffs are exclusive: any existing one is removed before the new one is added.
        if (buff.Type == (int)GlobalConfig.BuffType.Shake)//鬼泣：震屏buff，可替换.
        {
            for (int i = 0; i < GlobalData.buffsList.Count; i++)
            {
                BuffData data = GlobalData.buffsList[i];
                if (data.Type == buff.Type)
                {
                    BuffRemove(data);
                }
            }
        }
        GlobalData.AddBuff(buff);
        GlobalController.mainUI.AddBuffIconUI(buff, true);
    }
    //移除一个buff.
    static public void BuffRemove(BuffData buff)
    {
        GlobalData.RemoveBuff(buff);
        GlobalController.mainUI.RemoveBuffIconUI(buff);
    }
#endregion
#endregion

#region Event
    /// <summary>
    /// 震动哟.
    /// </summary>
    static public void FoundCave()
    {
        // Count of held caves; GotoCave spends them and the cave rolls cap them.
        GlobalData.user.Event += 1;
        GlobalData.UpdateUser();
        GlobalController.eventsUI.RefreshCave(true);
        GlobalController.eventsUI.caveEvent.GetComponent<EventUI>().Shake();
        // Device vibration only when the preference is enabled.
        if(GlobalPrefs.Vibrate())
        {
            Handheld.Vibrate();
        }
        GlobalAudio.playSound(GlobalAudio.SoundType.SoundType_Cave);
    }

    static public void GotoCave()
    {
        // Needs idle loading and at least one held cave; the cave is spent before the delayed
        // exchange.
        if(GlobalGame.loading != GlobalGame.LoadType.Not)
        {
            return;
        }
        if(GlobalData.user.Event <= 0)
        {
            return;
        }
        GlobalData.user.Event -= 1;
        GlobalData.UpdateUser();

        loading = LoadType.Win;

        GlobalAudio.BGMVolume(0);
        GlobalTimers.AddTimer(() => {
            GlobalConfig.EventType eventType = GlobalConfig.EventType.None;
            do
            {
                // Integer Range excludes its upper bound, so the roll covers types 1..Level − 2
                // and repeats until it differs from the last cave.
                eventType = (GlobalConfig.EventType)UnityEngine.Random.Range(1, (int)GlobalConfig.EventType.Level - 1);
            } while (eventType == LastCaveEventType);
            LastCaveEventType = eventType;
            Umeng.Analytics.Event("mEvent", eventType.ToString());
            GlobalController.main.Exchange(GlobalConfig.MapType.Event, eventType);
        }, 1500);
    }
#endregion
static public string diffculityNameWithDifficulty(int diffIndex)
{
    // Indices from Endless upward are named Endless+n: Endless itself gives +1 and Endless + 2
    // gives +3; lower indices use their own translated name.
    int endless = diffIndex - ((int)GlobalConfig.DifficultyType.Endless) + 1;
    if (endless > 0)
    {
        return GlobalCSV.Translate(GlobalConfig.DifficultyType.Endless.ToString()) + "+" + endless.ToString();
    }
    return GlobalCSV.Translate(((GlobalConfig.DifficultyType)diffIndex).ToString());
}
/// <summary>
/// Difficulty index is the total layer divided by difficultyLayerOffset, with integer division.
/// </summary>
static public string difficulityNameWithLayerAll(int layer)
{
    return diffculityNameWithDifficulty(layer / GlobalConfig.difficultyLayerOffset);
}
/// <summary>
/// Style advances every styleLayerOffset total layers and wraps around at StyleType.All. The −1
/// makes layer styleLayerOffset still use the previous style, so the change starts on the following
/// layer.
/// </summary>
static public GlobalConfig.StyleType styleWithLayer(int offset = 0)
{
    return (GlobalConfig.StyleType)(((GlobalData.user.LayerAll() - 1 + offset) / GlobalConfig.styleLayerOffset) % (int)GlobalConfig.StyleType.All);
}
/// <summary>
/// Boss rewards a core on layers that are multiples of styleLayerOffset; this reads user.Layer, not
/// the total layer.
/// </summary>
static public bool isStyleBoss()
{
    return GlobalData.user.Layer % GlobalConfig.styleLayerOffset == 0 || GlobalConfig.veltatiaTest;
}
/// <summary>
/// Suffix letter for the three listed styles; any other style gives null.
/// </summary>
static public string styleEndString(GlobalConfig.StyleType style)
{
    switch (style)
    {
        case GlobalConfig.StyleType.Stone:
            return "S";
        case GlobalConfig.StyleType.Freeze:
            return "F";
        case GlobalConfig.StyleType.Lava:
            return "L";
    }
    return null;
}

#region 核心.
/// <summary>
/// Weapon cores are numbered below WeaponType.All and trinkets above it.
/// </summary>
static public bool isCoreWeapon(int type)
{
    return type < (int)GlobalConfig.WeaponType.All;
}
static public CoreData openCore()
{
    // A core is needed unless the test flag is set, and it is spent before the roll.
    if(GlobalData.user.CoreCount <= 0 && !GlobalConfig.veltatiaTest)
    {
        return null;
    }
    GlobalData.user.CoreCount -= 1;
    GlobalData.user.CoreOpened += 1;
    GlobalData.UpdateUser();
    GlobalController.eventsUI.RefreshCore();

    GlobalConfig.QualityType qualityN = GlobalMath.randomWeight(GlobalConfig.randomQualityCoreList).quality;

    int weightResult = 0;
    weightResult += 6;
    weightResult += 6;
    // Type is rolled from 1..12. Rolls at or above WeaponType.All are moved into the trinket range
    // so that All lands on CoreDiary.
    int type = UnityEngine.Random.Range(0, weightResult) + 1;
    if(type >= (int)GlobalConfig.WeaponType.All)
    {
        type += (int)GlobalConfig.TrinketType.CoreDiary - (int)GlobalConfig.WeaponType.All;
    }

    CoreData oldData = null;
    if(!isCoreWeapon(type))
    {
        oldData = GlobalData.trinketList[(GlobalConfig.TrinketType)type];
    }
    else
    {
        oldData = GlobalData.weaponList[(GlobalConfig.WeaponType)type];
    }
    //随机到核心品质高于本身等级,降低至比当前高一级.
    if((int)qualityN > oldData.Quality)
    {
        // A roll above the owned level is capped one level higher, so each slot climbs one quality
        // at a time.
        qualityN = (GlobalConfig.QualityType)(oldData.Quality + 1);
    }
    //引导:7;8;9.
    if(GlobalData.user.CoreOpened >= 8 && GlobalData.user.CoreOpened <= 10)
    {
        // On core openings 8..10 the target quality is opened − 6, giving 2, 3 and 4. If no
        // weapon, or failing that no trinket, already has the target, a slot one level below it is
        // forced up to it.
        List<int> mustFindWeaponOrTrinketList = new List<int>();
        bool isAllBig = true;
        int mustFindQuality = GlobalData.user.CoreOpened - 8 + 2;
        foreach(CoreData data in GlobalData.weaponList.Values)
        {
            if(data.Quality == (mustFindQuality - 1))
            {
                mustFindWeaponOrTrinketList.Add(data.CoreType);
            }
            else if(data.Quality == mustFindQuality)
            {
                isAllBig = false;
                break;
            }
        }
        if(isAllBig)
        {
            foreach(CoreData data in GlobalData.trinketList.Values)
            {
                if(data.Quality == (mustFindQuality - 1))
                {
                    mustFindWeaponOrTrinketList.Add(data.CoreType);
                }
                else if(data.Quality == mustFindQuality)
                {
                    isAllBig = false;
                    break;
                }
            }
        }
        if(isAllBig && mustFindWeaponOrTrinketList.Count > 0)
        {
            type = mustFindWeaponOrTrinketList[UnityEngine.Random.Range(0, mustFindWeaponOrTrinketList.Count)];
            qualityN = (GlobalConfig.QualityType)mustFindQuality;
        }
    }

    return new CoreData(){CoreType = type, Quality = (int)qualityN};
}
//捡到一个核心.
static public int collectCore(CoreData core)
{
    // Picks the stored record for the core's slot, weapon or trinket.
    CoreData oldData = null;
    if(!isCoreWeapon(core.CoreType))
    {
        oldData = GlobalData.trinketList[(GlobalConfig.TrinketType)core.CoreType];
    }
    else
    {
        oldData = GlobalData.weaponList[(GlobalConfig.WeaponType)core.CoreType];
    }
    // Cores no better than the owned one return their level × 1000 for the caller to use; an
    // upgrade replaces the stored quality and returns 0.
    if(core.Quality <= oldData.Quality)
    {
        return countScaleOfCoreByQuality[(GlobalConfig.QualityType)core.Quality] * 1000;
    }
    oldData.Quality = core.Quality;
    GlobalData.UpdateCore(oldData);

    return 0;
}
static public bool exchangeWeapon(CoreData weapon, bool force = false)
{
    // Switching is refused during a boss or a transition unless force is set.
    if (isBoss != BossStatusType.Not || loading != LoadType.Not)
    {
        if (!force)
        {
            return false;
        }//Boss进行时和上下层时不可换武器.
    }
    // Empty slots (quality 0) cannot be equipped; the current weapon returns true without changes.
    if (weapon.Quality <= 0)
    {
        return false;
    }
    if (weapon.CoreType == GlobalData.user.Weapon)
    {
        return true;
    }
    GlobalData.user.Weapon = weapon.CoreType;
    GlobalData.UpdateUser();

    //按等级提升武器星+等级.
    GlobalData.me.Quality = weapon.Quality;
    // Leader stats follow the weapon: quality, star and the maximum Value for that quality are all
    // set from the weapon's quality, then the scene and the leader card rebuild.
    GlobalData.me.Value = MinerValueMax((GlobalConfig.QualityType)weapon.Quality);
    GlobalData.me.Star = weapon.Quality;
    GlobalData.UpdateMiner(GlobalData.me);
    GlobalController.main.exchangeWeapon();
    GlobalController.minersUI.leaderMinerUI.GetComponent<MinerUI>().Build(GlobalData.me);
    return true;
}

static public string coreDataToString(CoreData core)
{
    // Text key is the enum name plus "Info"; quality 0 is shown as Common.
    string key = isCoreWeapon(core.CoreType) ? ((GlobalConfig.WeaponType)(core.CoreType)).ToString() : ((GlobalConfig.TrinketType)(core.CoreType)).ToString();
    GlobalConfig.QualityType quality = core.Quality == 0 ? GlobalConfig.QualityType.Common : (GlobalConfig.QualityType)core.Quality;//防止做剧情时core为0.
    switch(core.CoreType)
    {
        case (int)GlobalConfig.TrinketType.CoreTreasureMap:
        case (int)GlobalConfig.TrinketType.CoreDiary:
            // Treasure map and diary show level × 100%, so Rare shows 200%; stone and exchange
            // show the quality name; reset shows the bare level.
            return string.Format(GlobalCSV.Translate(key + "Info"), (countScaleOfCoreByQuality[quality] * 100).ToString() + "%");
        case (int)GlobalConfig.TrinketType.CoreStone:
        case (int)GlobalConfig.TrinketType.CoreExchange:
            return string.Format(GlobalCSV.Translate(key + "Info"), GlobalCSV.Translate(quality.ToString()));
        case (int)GlobalConfig.TrinketType.Reset:
            return string.Format(GlobalCSV.Translate(key + "Info"), countScaleOfCoreByQuality[quality].ToString());
        case (int)GlobalConfig.WeaponType.CoreGiant:
            // Giant shows two figures, ×20% and ×10%, matching the attack gain of level/5 and the
            // speed loss of level/10. Others show level × 10%.
            return string.Format(GlobalCSV.Translate(key + "Info"), (countScaleOfCoreByQuality[quality] * 20).ToString() + "%", (countScaleOfCoreByQuality[quality] * 10).ToString() + "%"); 
        case (int)GlobalConfig.WeaponType.CoreNone:
            return GlobalCSV.Translate(key + "Info");
        default:
            return string.Format(GlobalCSV.Translate(key + "Info"), (countScaleOfCoreByQuality[quality] * 10).ToString() + "%"); 
    }
}

#endregion
}
