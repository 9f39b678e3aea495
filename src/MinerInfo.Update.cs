using UnityEngine;
using System.Collections.Generic;

public partial class MinerInfo
{
	/// <summary>
	/// Frames the player may stand with no road before the floor counts as picked clean.
	/// </summary>
	const int roadNullMax = 60;

	/// <summary>
	/// The target the current road was chosen for, marked aimed until the miner picks another.
	/// </summary>
	PointInfo roadAim;

	/// <summary>
	/// Per-frame step. A fully stoned miner stands still. An attacking miner whose target is gone
	/// stands again; a standing miner picks its next road while the game is not loading; then the
	/// walk runs at stoneValue of its speed.
	/// </summary>
	public void UpdateMiner(float dt, bool isPlayer)
	{
		if (gameObject == null || !gameObject.activeInHierarchy) {
			return;
		}

		if (stoneValue <= 0) {
			changeStatus (MinerStatus.Stand);
			return;
		}

		if ((status == MinerStatus.Attack || status == MinerStatus.Attack2) && (attackAim == null || attackAim.isReach)) {
			attackAim = null;
			changeStatus (MinerStatus.Stand);
		}

		if (status == MinerStatus.Stand && skill == GlobalConfig.SkillType.All && GlobalGame.loading == GlobalGame.LoadType.Not) {
			FindRoad (isPlayer);
		}

		Update (dt * stoneValue);
	}

	/// <summary>
	/// Takes the road to the nearest free target (roads always end on a target, never on ground:
	/// Update stops a walk whose end has turned to ground). With none, a team miner waits; the
	/// player counts roadNull, and once it reaches roadNullMax the floor is taken as picked clean:
	/// the next secret room opens, or the team goes down.
	/// </summary>
	void FindRoad(bool isPlayer)
	{
		List<PointInfo> newRoad = GlobalController.main.room.roadList (point);
		if (newRoad == null || newRoad.Count == 0 || newRoad [0].isReach) {
			if (isPlayer) {
				roadNull++;
				if (roadNull >= roadNullMax) {
					roadNull = 0;
					GlobalGame.minesPickedEnd ();
				}
			}
			return;
		}

		roadNull = 0;
		if (roadAim != null) {
			roadAim.isAimed = false;
		}
		roadAim = newRoad [0];
		roadAim.isAimed = true;
		road = newRoad;
		changeStatus (MinerStatus.Walk);
	}
}
