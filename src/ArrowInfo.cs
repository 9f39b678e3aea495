/*
 * Flies a bomb sprite from an attacking miner's "bomb" bone to a target point on a fixed-time
 * ballistic arc, then damages the target and its neighbouring mine or piece points. The
 * constructor solves the launch velocity once. The owner then calls Update every frame until it
 * returns true, which happens after the bomb has landed and destroyed its own object. Clear can
 * also be called early to remove the bomb.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

public class ArrowInfo {
	private PointInfo aim;
	private MinerInfo attacker;
	private GameObject bomb;

	private float duration;
	/// <summary>
	/// Gravity in world units per second squared. A negative value pulls the bomb downward.
	/// </summary>
	private float g = -30;

	private float vx;
	private float vy;

	public ArrowInfo(PointInfo _aim,MinerInfo _attacker,float stoneValue = 1.0f){
		aim = _aim;
		attacker = _attacker;
		bomb = MonoBehaviour.Instantiate(GlobalResources.resourceForKey("Prefabs/bomb") as GameObject);
		float scale = GlobalGame.minerScaleWithMinerData(attacker.data) * GlobalGame.valueWithBuff(GlobalConfig.BuffType.Craze);
		bomb.transform.localScale = new Vector3(scale,scale,scale);

		Slot slot = attacker.gameObject.GetComponent<SkeletonAnimation> (). skeleton.FindSlot("bomb");
		if(slot != null){
			bomb.transform.localPosition = slot.bone.GetWorldPosition (attacker.gameObject.transform);
		}

		// A stoneValue other than 1 reskins the bomb to the layer-0 style. It then fades the
		// style-specific slots to alpha 1 - stoneValue, so 0.25 gives alpha 0.75.
		if (stoneValue != 1.0f) {
			GlobalConfig.StyleType style = GlobalGame.styleWithLayer (0);
			string styleName = GlobalGame.styleWithLayer (0).ToString ();
			bomb.GetComponent<SkeletonAnimation> ().initialSkinName = styleName ;
			bomb.GetComponent<SkeletonAnimation> ().Initialize (true);
			string styleString = GlobalGame.styleEndString (style);
			foreach (var item in bomb.GetComponent<SkeletonAnimation>().skeleton.Slots) {
				if (item.Data.Name.EndsWith (styleString)) {
					item.SetColor (new Color (1,1,1,1 - stoneValue));
				}
			}
		}

		Vector3 start = bomb.transform.localPosition;
		Vector3 end = aim.position3D();
		// Flight time grows with height difference. For example, dx = 3 and dy = 2 give duration
		// 0.5, vx 6 and vy (2 + 3.75) / 0.5 = 11.5, so the arc ends at the aim point when t =
		// duration.
		duration = 0.3f + Mathf.Abs(end.y - start.y) / 10.0f;
		vx = (end.x - start.x) / duration;
		vy = (end.y - start.y - 0.5f * g * duration * duration) / duration;
	}

	public bool Update (){
		// Velocity is updated before position each frame, so the stepped path only approximates
		// the exact parabola.
		vy += g * Time.deltaTime;
		bomb.transform.localPosition += new Vector3(vx * Time.deltaTime,vy * Time.deltaTime);

		duration -= Time.deltaTime;
		if(duration <= 0){
			aim.AttackMine(attacker,true);
			foreach (PointInfo point in aim.aroundAllList.Values) {
				if(point.type == GlobalConfig.PointType.Mine || point.type == GlobalConfig.PointType.Piece){
					point.AttackMine (attacker,true);
				}
			}
			Clear ();
			return true;
		}
		return false;
	}

	public void Clear(){
		if(bomb != null){
			GameObject.Destroy (bomb);
			bomb = null;
		}
	}
}
