/*
 * Spawns short reward effects on the UI. animationDiamond schedules `count` diamond icons through
 * GlobalTimers and hands each one to the gold UI's icon animation. animationCountText shows a
 * coloured amount that rises and fades out. Each static tint is paired with a fully transparent
 * copy that the fade tweens toward.
 */
using UnityEngine;
using DG.Tweening;

public class AnimationUI : MonoBehaviour {
	public GameObject countText;

	static Color goldColor = new Color(1,0.7921569f,0.011764706f,1);
	static Color diamondColor = new Color(0.38039216f,0.87058824f,1,1);
	static Color goldColorA = new Color(1,0.7921569f,0.011764706f,0);
	static Color diamondColorA = new Color(0.38039216f,0.87058824f,1,0);

	void Start () {
	}

	public void animationDiamond(Vector3 pos,int count)
	{
		// On the low effect setting no diamond icons are spawned at all.
		if (GlobalConfig.effect == GlobalConfig.EffectType.Low) {
			return;
		}
		if(count>0)
		{
			GlobalTimers.AddTimer(() => {
				GameObject g = Instantiate(GlobalResources.resourceForKey("Prefabs/diamond") as GameObject);
				GlobalController.exchangeSpriteToUI(g,null);
				g.GetComponent<RectTransform>().anchoredPosition3D = pos;
				// Adds the point that GlobalMath.randomPointInCircle returns for half the icon's
				// width, so the icons of one burst don't all land on `pos`.
				g.GetComponent<RectTransform>().anchoredPosition += GlobalMath.randomPointInCircle(g.GetComponent<RectTransform>().sizeDelta.x/2,1);
				GlobalController.goldUI.buildIconAnimation(g,false,new ValuePower(0));
			} , 50,0, count);
		}
	}

	/// <summary>
	/// Shows an amount rising and fading at `pos` (UI coordinates), in gold or diamond colour;
	/// isDouble draws it larger.
	/// </summary>
	public void animationCountText(ValuePower value, Vector3 pos, bool isGold, bool isDouble)
	{
		GameObject g = Instantiate(countText);
		g.SetActive(true);
		g.transform.SetParent(transform, false);
		g.transform.localScale = isDouble ? Vector3.one * 1.5f : Vector3.one;
		RectTransform rt = g.GetComponent<RectTransform>();
		rt.anchoredPosition3D = new Vector3(pos.x, pos.y, 0);
		UnityEngine.UI.Text t = g.GetComponent<UnityEngine.UI.Text>();
		// Zero and positive values get a leading plus; negative values get no prefix.
		t.text = (value >= new ValuePower(0) ? "+" : "") + GlobalConfig.ValuePowerToString(value);
		t.color = isGold ? goldColor : diamondColor;
		rt.DOAnchorPosY(pos.y + 100, 1f);
		// The label is destroyed only when its one-second fade completes, so each spawned copy
		// removes itself.
		t.DOColor(isGold ? goldColorA : diamondColorA, 1f).SetEase(Ease.InExpo).OnComplete(() => {
			Destroy(g);
		});
	}
}
