/*
 * Drives one miner on the grid: it loads a Spine-animated object, walks it point by point along a
 * road, and turns what it reaches into attacks, dialogs or a stop. Update moves the miner along
 * `road`, whose last element is the next step and whose first element is the destination.
 * CheckNextPoint decides what happens at that destination. Animation events raised by the skeleton
 * then land blows on `attackAim` and finish pending skills. `status`, `skill` and `stoneValue` are
 * shared across these paths, and changeStatus resets `skill` whenever the status actually changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Spine.Unity;

public partial class MinerInfo 
{
	public enum MinerStatus
	{
		Stand,
		Walk,
		Attack,
		Attack2,
		Dig,
		Win
	}

	public enum StoneType
	{
		Force,
		Max,
		Add
	}

	public GameObject gameObject;
	public PointInfo point;
	public Vector2 position;

	/// <summary>
	/// Steps are taken from the end of the list and removed as they are reached, so road[0] stays
	/// the destination until it is the only entry left.
	/// </summary>
	List<PointInfo> road;
										 
	PointInfo attackAim;

	public MinerStatus status;
	/// <summary>
	/// Status to return to once a skill's animation event has fired; it is saved by doSkill.
	/// </summary>
	MinerStatus statusBefore;

	public MinerData data;

	GlobalConfig.MinerType type;

	float attack = 100;
	/// <summary>
	/// SkillType.All means no skill is pending, and doSkill refuses a new skill while `skill` holds
	/// anything else.
	/// </summary>
	public GlobalConfig.SkillType skill = GlobalConfig.SkillType.All;
	float attackRange;

	float walkSpeed = 10;
	float attackSpeed = 10;

	public bool stoneNow = false;

	public int roadNull = 0;

	float crazeValue = 1f;
	float scaleBase = 1f;

	/// <summary>
	/// 1 means no stone; stoneMiner stores 1 minus the stone amount, and the animation speeds for
	/// stand, win, dig and Death-style walking are multiplied by it.
	/// </summary>
	public float stoneValue = 1f;

	List<ArrowInfo> arrowList = new List<ArrowInfo>();

	public MinerInfo(PointInfo p, MinerData d = null)
	{
		GameObject prefab = null;
		// The player's own miner takes its prefab from the equipped weapon, and every other miner
		// takes it from its data type.
		if (d.Type == (int)GlobalConfig.MinerType.Me) {
			prefab = GlobalResources.resourceForKey ("Prefabs/miner_" + GlobalData.user.Weapon) as GameObject;
		} else {
			prefab = GlobalResources.resourceForKey ("Prefabs/miner_" + d.Type) as GameObject;
		}
		gameObject = GameObject.Instantiate (prefab);
		point = p;
		position = p.position();

		data = d;

		type = (GlobalConfig.MinerType)data.Type;

		BuildData ();
		BuildSkin (true);
	}

	#region skill

	public bool doSkill(GlobalConfig.SkillType _skill)
	{
		if (skill != GlobalConfig.SkillType.All) {
			return false;
		}

		// Saved before changeStatus so the Spine event handler in BuildSkin can restore it.
		statusBefore = status;

		switch (_skill)
		{
		case GlobalConfig.SkillType.Dig:
			{
				changeStatus (MinerStatus.Dig);
			}
			break;
		case GlobalConfig.SkillType.Craze:
			{
				var crazeBuff = new BuffData ();
				crazeBuff.Type = (int)GlobalConfig.BuffType.Craze;
				crazeBuff.Duration = 60;
				crazeBuff.Date = GlobalConfig.TimeNow () + crazeBuff.Duration;
				crazeBuff.Value = 30;
				// The Craze buff lasts 60 time units from now and has value 30; BuildData reads it
				// back through valueWithBuff to scale the miner.
				GlobalGame.BuffAdd (crazeBuff);

				changeStatus (MinerStatus.Win);
			}
			break;
		default:
			{
				changeStatus (MinerStatus.Win);
			}
			break;
		}

		// Assigned after changeStatus because changeStatus resets `skill` to All.
		skill = _skill;

		return true;
	}
		
	#endregion

	#region call by out

	public void changeStatus(MinerStatus s)
	{
		if (status == s) {
			return;
		}

		// Any real status change cancels a pending skill.
		skill = GlobalConfig.SkillType.All;

		status = s;

		changeStatusAnimation (s);
	}

	public void changeStatusAnimation(MinerStatus s)
	{
		if (gameObject == null) {
			return;
		}

		// Plays the clip for the current `status` field. Stand and win run at stoneValue * 2 and
		// dig at stoneValue * attackSpeed / 2; for example, stoneValue 0.5 gives a stand speed of
		// 1.
		switch (status) {
		case MinerStatus.Attack:
			GlobalStatic.startAnimation (gameObject, "attack", attackSpeed);
			break;
		case MinerStatus.Attack2:
			GlobalStatic.startAnimation (gameObject, "attack2", attackSpeed);
			break;
		case MinerStatus.Stand:
			GlobalStatic.startAnimation (gameObject, "stand", stoneValue * 2);
			break;
		case MinerStatus.Walk:
			// Death miners, and the player holding the CoreDeath weapon, walk at a stone-scaled
			// fixed speed instead of walkSpeed.
			if (data.Type == (int)GlobalConfig.MinerType.Death || (data.Type == (int)GlobalConfig.MinerType.Me && GlobalData.user.Weapon == (int)GlobalConfig.WeaponType.CoreDeath)) {
				GlobalStatic.startAnimation (gameObject, "walk", stoneValue * 3f);
			} else {
				GlobalStatic.startAnimation (gameObject, "walk", walkSpeed);
			}
			break;
		case MinerStatus.Dig:
			GlobalStatic.startAnimation (gameObject, "dig", stoneValue * attackSpeed / 2);
			break;
		case MinerStatus.Win:
			GlobalStatic.startAnimation (gameObject, "win", stoneValue * 2);
			break;
		}
	}

	public void UpdatePlayer(float dt)
	{
		UpdateMiner (dt, true);

		// Keeps the camera's own z so that only x and y follow the miner.
		GlobalController.mainCamera.transform.position = new Vector3 (
			gameObject.transform.position.x,
			gameObject.transform.position.y,
			GlobalController.mainCamera.transform.position.z
		);
	}

	public void Update (float dt)
	{
		// Only Walk moves the miner; every status still falls through to the transform and sorting
		// update below.
		switch (status) {
		case MinerStatus.Stand:
			break;
		case MinerStatus.Attack:
		case MinerStatus.Attack2:
			break;
		case MinerStatus.Walk:
			{
				if (road != null && road.Count > 0) {
					float distanceWalked = walkSpeed * dt;

					var pNext = road [road.Count - 1];
					// When the next step is directly above or below, the miner faces the
					// destination's side instead, and keeps its facing if the destination's x also
					// matches.
					if (pNext != point) {
						if (pNext.x < point.x) {
							gameObject.GetComponent<SkeletonAnimation> ().skeleton.FindBone ("root").Skeleton.FlipX = false;
						} else if (pNext.x > point.x) {
							gameObject.GetComponent<SkeletonAnimation> ().skeleton.FindBone ("root").Skeleton.FlipX = true;
						} else {
                            if (road[0].x != point.x) {
                                gameObject.GetComponent<SkeletonAnimation>().skeleton.FindBone("root").Skeleton.FlipX = road[0].x > point.x;
                            }
                        }
					}

					float distancePN = GlobalMath.getDistanceBetweenPoint (pNext.position (), position);
					// The step is reached this frame. Its point becomes the miner's cell, and the
					// leftover movement is carried on according to what remains of the road.
					if (distancePN < distanceWalked) {
						position = pNext.position ();
						road.Remove (pNext);
						point = pNext;

						if (road.Count == 0) {
							changeStatus (MinerStatus.Stand);
						} else if (road.Count == 1)	{
							var p0 = road [0];

							// Only the destination is left, so it is handled now, before the miner
							// walks onto it.
							CheckNextPoint (p0);
						} else {
							if (road [0].type == GlobalConfig.PointType.Ground) {
								changeStatus (MinerStatus.Stand);
								// The leftover distance is turned back into time. With walkSpeed
								// 10 and dt 0.1 the miner walks 1; if the step was 0.4 away, 0.06
								// s remains.
								UpdateMiner ((distanceWalked - distancePN) / walkSpeed, false);
								return;
							} else {
								// Recursion spends the leftover time on the next step, and it
								// stops once a frame's movement no longer reaches a step.
								Update ((distanceWalked - distancePN) / walkSpeed);
								return;
							}
						}
					} else {
						position = GlobalMath.getPointBetweenPointsWithLength (position, pNext.position (), distanceWalked);

						// A ranged miner starts dealing with its destination as soon as it comes
						// within attackRange, without walking onto it.
						if (attackRange != 0) {
							var p0 = road [0];
							float distanceRange = GlobalMath.getDistanceBetweenPoint (p0.position (), position);
							if (distanceRange <= attackRange)	{
								CheckNextPoint (p0);
							}
						}
					}
				}
			}
			break;
		}

		gameObject.transform.position = position;
		// Death miners are drawn at -1, and the others sort by their layer position offset by 8.
		gameObject.GetComponent<MeshRenderer> ().sortingOrder = (data.Type != (int)GlobalConfig.MinerType.Death ? PointInfo.layer (position) + 8 : -1);
	}

	#endregion

	#region call by self

	void changeStatusToAttack()
	{
		if (attackAim == null) {
			changeStatus (MinerStatus.Stand);

			return;
		}

		// Trolls pick Attack2 when GlobalMath.isRandomDone passes for data.Value / 100f (Value 25
		// gives 0.25), and Attack otherwise.
		if (data.Type == (int)GlobalConfig.MinerType.Troll) {
			if (GlobalMath.isRandomDone (data.Value / 100f, 1)) {
				changeStatus (MinerStatus.Attack2);
			} else {
				changeStatus (MinerStatus.Attack);
			}
		} else {
			changeStatus (MinerStatus.Attack);
		}
	}

	/// <summary>
	/// Handles the destination of a road once it is reached, or once it comes within range.
	/// Clearing the road stops Update from walking on.
	/// </summary>
	void CheckNextPoint (PointInfo pLast)
	{
		// Turns to face the target unless it shares the miner's column.
		if (pLast.x != point.x) {
            gameObject.GetComponent<SkeletonAnimation>().skeleton.FindBone("root").Skeleton.FlipX = pLast.x > point.x;
		}

		if (pLast.type == GlobalConfig.PointType.Mine ||
			pLast.type == GlobalConfig.PointType.Miner ||
            pLast.type == GlobalConfig.PointType.Chest ||
            pLast.type == GlobalConfig.PointType.Piece ||
            pLast.type == GlobalConfig.PointType.BOSS ||
            pLast.type == GlobalConfig.PointType.StatueAttack
		) {
			// The target is held in attackAim until an attack event reports it done, or until
			// Clear releases it.
			attackAim = pLast;
			road.Clear ();
			changeStatusToAttack ();
		} else if (pLast.type == GlobalConfig.PointType.Statue) {
			road.Clear ();
			changeStatus (MinerStatus.Stand);

			if (type == GlobalConfig.MinerType.Me) {
				// For the player, loading is set to Normal while the dialog is open, and each
				// closing choice sets it back to Not.
				GlobalGame.loading = GlobalGame.LoadType.Normal;

				GlobalController.dialogUI.Build (GlobalCSV.Translate ("Me"), GlobalCSV.Translate("StatueDialog"), GlobalConfig.MinerType.Me);
				GlobalController.dialogUI.BuildChoose (
					new ChooseInfo (GlobalCSV.Translate ("StatueStroke"), () => {
						GlobalController.dialogUI.gameObject.SetActive (false);

						GlobalTimers.AddTimer (() => {
							// The nothing outcome has weight 1 and the buff outcome has weight 2;
							// both end by moving to the next layer.
							GlobalMath.randomWeight (
								new GlobalMath.WeightAction(1, () => {
									GlobalController.dialogUI.Build (GlobalCSV.Translate ("Me"), GlobalCSV.Translate ("StatueStrokeNothing"), GlobalConfig.MinerType.Me, () => {
										GlobalController.dialogUI.gameObject.SetActive (false);
										GlobalGame.loading = GlobalGame.LoadType.Not;

										GlobalGame.GotoNextLayer ();
									});
								}),
								new GlobalMath.WeightAction(2, () => {
									// An attack buff on the terms of the Craze skill's buff.
									var statueBuff = new BuffData ();
									statueBuff.Type = (int)GlobalConfig.BuffType.AttackAll;
									statueBuff.Duration = 60;
									statueBuff.Date = GlobalConfig.TimeNow () + statueBuff.Duration;
									statueBuff.Value = 30;
									GlobalGame.BuffAdd (statueBuff);
									GlobalController.mainUI.RefreshAll();

									GlobalController.dialogUI.Build (GlobalCSV.Translate ("Me"), GlobalCSV.Translate ("StatueStrokeBuff"), GlobalConfig.MinerType.Me, () => {
										GlobalController.dialogUI.gameObject.SetActive (false);
										GlobalGame.loading = GlobalGame.LoadType.Not;

										GlobalGame.GotoNextLayer ();
									});
								})
							);
						});
					}),
					new ChooseInfo (GlobalCSV.Translate("StatueBreak"), () => {
						GlobalController.dialogUI.gameObject.SetActive (false);
						GlobalGame.loading = GlobalGame.LoadType.Not;

						// Breaking the statue turns its parent and every chest in the group into
						// StatueAttack targets. isAimed is cleared so that miners can target them
						// afresh.
						if (pLast.chestParent != null) {
							pLast.chestParent.type = GlobalConfig.PointType.StatueAttack;

							foreach (var p in pLast.chestParent.chestList) {
								p.type = pLast.chestParent.type;
								p.isAimed = false;
							}
						}
					})
				);
			}
		} else if (pLast.type == GlobalConfig.PointType.Lamp) {
			road.Clear ();
			changeStatus (MinerStatus.Stand);

			if (type == GlobalConfig.MinerType.Me) {
				GlobalGame.loading = GlobalGame.LoadType.Normal;
				GlobalController.dialogUI.Build (GlobalCSV.Translate ("Me"), string.Format(GlobalCSV.Translate("GenieDialog"), GlobalMath.colorHx16(GlobalEvent.colorWithQuality(pLast.typeQuality)), GlobalCSV.Translate(GlobalConfig.ItemType.Lamp.ToString())), GlobalConfig.MinerType.Me);
				GlobalController.dialogUI.BuildChoose (
					new ChooseInfo (GlobalCSV.Translate ("GenieRub"), () => {
						GlobalController.dialogUI.gameObject.SetActive (false);

						GlobalTimers.AddTimer (() => {
							// Rubbing the lamp gives equal weights to nothing happening and to a
							// genie wish.
							GlobalMath.randomWeight (
								new GlobalMath.WeightAction(1, () => {
									GlobalController.dialogUI.Build (GlobalCSV.Translate ("Me"), GlobalCSV.Translate ("GenieRubNothing"), GlobalConfig.MinerType.Me, () => {
										GlobalController.dialogUI.gameObject.SetActive (false);
										GlobalGame.loading = GlobalGame.LoadType.Not;

										GlobalGame.GotoNextLayer ();
									});
								}),
								new GlobalMath.WeightAction(1, () => {
									GlobalController.dialogUI.Build (GlobalCSV.Translate ("Genie"), GlobalCSV.Translate("GenieRubWishDialog"), GlobalConfig.MinerType.Genie);
									GlobalController.dialogUI.BuildChoose (
										new ChooseInfo (string.Format(GlobalCSV.Translate("GenieRubWish0"), (int)Mathf.Pow (5, (int)pLast.typeQuality)), () => {
											GlobalController.dialogUI.gameObject.SetActive (false);
											GlobalGame.loading = GlobalGame.LoadType.Not;
											GlobalGame.GotoNextLayer ();

											// The diamond reward is 5 raised to the lamp quality's
											// enum value; quality 2 gives 25.
											var diamond = Mathf.Pow(5, (int)pLast.typeQuality);

											GlobalController.goldUI.UpdateDiamond((int)diamond);
											GlobalData.UserAddDiamond((int)diamond);

											GlobalController.animationUI.animationCountText(new ValuePower((long)diamond), GlobalController.goldUI.diamondIcon. GetComponent<RectTransform>().positionBase(), false, true);
										}),
										new ChooseInfo (string.Format(GlobalCSV.Translate("GenieRubWish1"), GlobalMath.colorHx16(GlobalEvent.colorWithQuality(pLast.typeQuality)), GlobalCSV.Translate(pLast.typeQuality.ToString())), () => {
											GlobalController.dialogUI.gameObject.SetActive (false);
											GlobalGame.loading = GlobalGame.LoadType.Not;
											GlobalGame.GotoNextLayer ();

											GlobalGame.randomMinerNow(pLast.typeQuality);
										}),
										new ChooseInfo (string.Format(GlobalCSV.Translate("GenieRubWish2"), GlobalMath.colorHx16(GlobalEvent.colorWithQuality(pLast.typeQuality)), GlobalCSV.Translate(pLast.typeQuality.ToString())), () => {
											GlobalController.dialogUI.gameObject.SetActive (false);
											GlobalGame.loading = GlobalGame.LoadType.Not;
											GlobalGame.GotoNextLayer ();

											GlobalGame.randomItemNow(pLast.typeQuality, GlobalConfig.ItemType.All);
										})
									);
								})
							);
						});
					}),
					new ChooseInfo (GlobalCSV.Translate("GenieCollect"), () => {
						GlobalController.dialogUI.gameObject.SetActive (false);
						GlobalGame.loading = GlobalGame.LoadType.Not;
						GlobalGame.GotoNextLayer ();

						GlobalGame.randomItemNow(pLast.typeQuality, GlobalConfig.ItemType.Lamp);
					})
				);
			}
		} else if (pLast.type == GlobalConfig.PointType.Stair) {
		} else {
			road.Clear ();
			changeStatus (MinerStatus.Stand);
		}	
	}

	public void Clear ()
	{
		// Releases the aim mark so the target can be chosen by another miner.
		if (attackAim != null) {
			attackAim.isAimed = false;
		}

		GameObject.Destroy (gameObject);
	}

	public void stoneMiner(float makeStone = 0f, bool hasParticle = false, StoneType st = StoneType.Force)
	{
		switch (st) {
		case StoneType.Max:
			{
				// Max keeps the larger of the requested stone amount and the current one. With a
				// current stoneValue of 0.7 and a request of 0, the amount is 0.3.
				makeStone = Mathf.Max (makeStone, 1f - stoneValue);
			}
			break;
		case StoneType.Add:
			{
				// Add stacks on the current amount. For example, 0.3 + 0.5 gives 0.8, and
				// stoneValue becomes 0.2.
				makeStone += (1f - stoneValue);
			}
			break;
		}

		if (makeStone < 0) {
			makeStone = 0;
		}
		if (makeStone > 1) {
			makeStone = 1;
		}

		var style = GlobalGame.styleWithLayer (0);
		var styleString = GlobalGame.styleEndString (style);

		foreach (var slot in gameObject.GetComponent<SkeletonAnimation>().skeleton.Slots) {
			// Only slots whose names end with the layer style's suffix are faded in; their alpha
			// is the stone amount.
			if (slot.Data.Name.EndsWith (styleString)) {
				slot.SetColor (new Color (1f, 1f, 1f, makeStone));
			}
		}

		if (hasParticle) {
			if (GlobalConfig.effect != GlobalConfig.EffectType.Low) {
				var particleObj = GameObject.Instantiate (GlobalResources.resourceForKey ("Prefabs/p" + style.ToString ()) as GameObject);
				particleObj.transform.position = new Vector3 (position.x, position.y, 0);
				var particle = particleObj.GetComponent<ParticleSystem> ();
				// The particles use the stone amount from before this call, because stoneValue is
				// updated only after them.
				particle.startColor = new Color (1f, 1f, 1f, 1f - stoneValue);
				particleObj.GetComponent<ParticleSystemRenderer> ().sortingOrder = gameObject.GetComponent<MeshRenderer> ().sortingOrder + 1;
			}
		}

		stoneValue = 1f - makeStone;

		// Replays the current animation so that the stone-scaled speeds take the new stoneValue.
		changeStatusAnimation (status);
	}

	public void exchangeWeapon()
	{
		// Other miners keep their skeleton and only refresh their speeds. The player swaps the
		// skeleton data to the new weapon's prefab and rebuilds it fully.
		if (type != GlobalConfig.MinerType.Me) {
			walkSpeed = GlobalGame.minerWalkSpeedWithMinerData (data);
			attackSpeed = GlobalGame.minerAttackSpeedWithMinerData (data);
			changeStatusAnimation (status);
			return;
		}

		var prefab = GlobalResources.resourceForKey ("Prefabs/miner_" + GlobalData.user.Weapon) as GameObject;
		gameObject.GetComponent<SkeletonAnimation> ().skeletonDataAsset = prefab.GetComponent<SkeletonAnimation> ().skeletonDataAsset;

		BuildData ();
		BuildSkin (true);
	}

	#endregion

	void BuildData ()
	{
		walkSpeed = GlobalGame.minerWalkSpeedWithMinerData (data);
		attackSpeed = GlobalGame.minerAttackSpeedWithMinerData (data);
		attackRange = GlobalGame.minerAttackRangeWithMinerData (data);

		crazeValue = GlobalGame.valueWithBuff (GlobalConfig.BuffType.Craze);

		scaleBase = GlobalGame.minerScaleWithMinerData (data);
		// The size is the data-derived base scale times the Craze buff value.
		gameObject.transform.localScale = new Vector3 (scaleBase * crazeValue, scaleBase * crazeValue, 1);
	}

	public void BuildSkin (bool force = false)
	{
		var style = GlobalGame.styleWithLayer (0);

		// The skeleton is rebuilt only when the layer style has changed, unless `force` is set.
		if (gameObject.GetComponent<SkeletonAnimation>().initialSkinName == style.ToString () && !force) {
			return;
		}

		gameObject.GetComponent<SkeletonAnimation>().initialSkinName = style.ToString();

		gameObject.GetComponent<SkeletonAnimation> ().Initialize (true);
		// Reinitializing resets the slot colours, so the current stone amount is applied again
		// with Max and 0, and the animation is restarted.
		stoneMiner (0f, false, StoneType.Max);
		changeStatusAnimation(status);

		var diamondSlot = gameObject.GetComponent<SkeletonAnimation> ().skeleton.FindSlot ("diamond");
		if (diamondSlot != null) {
			// Other miners tint the diamond slots by their quality, and the player uses a fixed
			// RGB colour.
			diamondSlot.SetColor (data.Type != (int)GlobalConfig.MinerType.Me ? GlobalEvent.colorWithQuality ((GlobalConfig.QualityType)data.Quality) : GlobalMath.colorWithRGB (48, 209, 111));
		}

		var diamond_Slot = gameObject.GetComponent<SkeletonAnimation> ().skeleton.FindSlot ("diamond_");
		if (diamond_Slot != null) {
			diamond_Slot.SetColor (data.Type != (int)GlobalConfig.MinerType.Me ? GlobalEvent.colorWithQuality ((GlobalConfig.QualityType)data.Quality) : GlobalMath.colorWithRGB (48, 209, 111));
		}

		// Every animation event first settles a pending skill, then acts on the event's name.
		gameObject.GetComponent<SkeletonAnimation> ().state.Event += delegate(Spine.AnimationState state, int trackIndex, Spine.Event e) {
			switch (skill) {
			case GlobalConfig.SkillType.Dig:
				{
					var nextPoint = point;
					// A flipped skeleton faces right. The dig hits the neighbour on that side, or
					// the miner's own point if there is no neighbour.
					if (gameObject.GetComponent<SkeletonAnimation> ().skeleton.FindBone ("root").Skeleton.FlipX) {
						if (point.aroundList.ContainsKey (GlobalConfig.DirectType.Right)) {
							nextPoint = point.aroundList [GlobalConfig.DirectType.Right];
						}
					} else {
						if (point.aroundList.ContainsKey (GlobalConfig.DirectType.Left)) {
							nextPoint = point.aroundList [GlobalConfig.DirectType.Left];
						}
					}
					GlobalGame.DestoryMine (nextPoint, GlobalConfig.MineType.Gold, 5, 10, true);
					changeStatus (statusBefore);
					// Reset explicitly, because changeStatus returns early, without clearing
					// `skill`, when the status already equals statusBefore.
					skill = GlobalConfig.SkillType.All;
					GlobalAudio.playSound (GlobalAudio.SoundType.SoundType_Dig);
				}
				break;
			case GlobalConfig.SkillType.FastTime:
				{
					GlobalController.main.Exchange (GlobalConfig.MapType.Skill, GlobalConfig.EventType.None);
					changeStatus (statusBefore);
					skill = GlobalConfig.SkillType.All;
				}
				break;
			case GlobalConfig.SkillType.Craze:
				{
					changeStatus (statusBefore);
					skill = GlobalConfig.SkillType.All;
				}
				break;
			}

			if (e.Data.Name == "attack") {
				if (attackAim != null) {
					// When AttackMine returns true the target is finished, so the road and the aim
					// are dropped; the next attackEnd event then sends the miner to Stand.
					if (attackAim.AttackMine (this)) {
						road.Clear ();
						attackAim = null;
					}
				}
			} else if (e.Data.Name == "attack2") {
				if (attackAim != null) {
					if (attackAim.AttackMine (this, true)) {
						road.Clear ();
						attackAim = null;
					}
				}
			} else if (e.Data.Name == "win") {
				changeStatus (MinerStatus.Stand);
			} else if (e.Data.name == "attackEnd") {
				// At the end of each swing the attack is chosen again, so a Troll can switch
				// between Attack and Attack2 on every swing.
				changeStatusToAttack ();
			}
		};
	}
}
